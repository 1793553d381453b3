// Stand-in for Stan's Assets' Android Native / Google Play services: sign-in of one local account and leaderboards.
using System;
using System.Collections;
using System.Collections.Generic;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
    SUCCESS
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;

    public bool IsSuccess => code == GP_ConnectionResultCode.SUCCESS;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static GPConnectionState State { get; internal set; } = GPConnectionState.STATE_DISCONNECTED;

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    // Signs in the local account on a later frame, then reports the result.
    public void Connect()
    {
        if (State != GPConnectionState.STATE_DISCONNECTED) return;
        State = GPConnectionState.STATE_CONNECTING;
        StartCoroutine(ConnectLater());
    }

    IEnumerator ConnectLater()
    {
        yield return null;
        State = GPConnectionState.STATE_CONNECTED;
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
    }
}

public class GooglePlusAPI : SA.Common.Pattern.Singleton<GooglePlusAPI>
{
    // Forgets the signed-in account: the connection is closed.
    public void ClearDefaultAccount()
    {
        GooglePlayConnection.State = GPConnectionState.STATE_DISCONNECTED;
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    // No leaderboard screen here.
    public void ShowLeaderBoardById(string leaderboardId)
    {
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        scores[leaderboardId] = score;
    }
}
