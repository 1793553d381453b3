/// <summary>
/// Callback signatures keyed by a player ID string, plus an internal text get/set contract.
/// </summary>
public delegate void FriendActionDelegate(string playfabId);
public delegate void PlayfabVisitDelegate(string playfabId, string playerName, string fbId, string fbName, UnityEngine.Sprite displayPicture, bool isFriend);

internal interface IBoard
{
	void SetText(string str);
	string GetText();
}
