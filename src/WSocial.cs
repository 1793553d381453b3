/*
 * Asks the server for the player's friends when the window opens and shows a waiting message in
 * the meantime. On success, the old rows are replaced with one row per friend. On failure, an
 * error message is shown. Each row's visit button passes that friend's ids and names to
 * playfabVisitDelegate.
 */
using Lean.Localization;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends window: the player's friends on the server (with their Facebook accounts), a row each
/// ("Home/FriendItem") whose visit button hands the friend to playfabVisitDelegate (the home visits them).
/// </summary>
public class WSocial : MonoBehaviour
{
    public PlayfabVisitDelegate playfabVisitDelegate;
    public Transform friendsContainer;
    public TextMeshProUGUI txtInfo;

    void OnWindowOpened()
    {
        txtInfo.text = LeanLocalization.GetTranslationText("playfab_connecting_server");
        Singleton<Core>.Instance.playfabManager.GetFriends(friends =>
        {
            // Unity's overloaded equality makes a destroyed window compare equal to null, so a
            // reply that arrives after the window closed is dropped.
            if (this == null) return;
            // Old rows are removed so that reopening the window does not list friends twice.
            foreach (Transform row in friendsContainer)
            {
                Destroy(row.gameObject);
            }
            foreach (FriendInfo friend in friends)
            {
                AddRow(friend);
            }
            // With no friends, the info text explains it. Otherwise the text is cleared.
            txtInfo.text = friends.Count > 0 ? string.Empty : LeanLocalization.GetTranslationText("social_no_friends");
        }, error =>
        {
            // On failure, the existing rows stay and only the message changes.
            if (this != null) txtInfo.text = LeanLocalization.GetTranslationText("playfab_connecting_server_fail");
        });
    }

    void AddRow(FriendInfo friend)
    {
        // A friend without Facebook info gets empty Facebook id and name.
        string fbId = friend.FacebookInfo != null ? friend.FacebookInfo.FacebookId : string.Empty;
        string fbName = friend.FacebookInfo != null ? friend.FacebookInfo.FullName : string.Empty;
        GameObject row = Instantiate(Resources.Load<GameObject>("Home/FriendItem"), friendsContainer, false);
        row.name = friend.FriendPlayFabId;
        // Falls back to the Facebook name when the friend has no display name.
        row.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = string.IsNullOrEmpty(friend.TitleDisplayName) ? fbName : friend.TitleDisplayName;
        row.transform.Find("Visit").GetComponent<Button>().onClick.AddListener(() =>
            playfabVisitDelegate(friend.FriendPlayFabId, friend.TitleDisplayName, fbId, fbName, null, true));
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        if (btnName == "close") GetComponent<WindowController>().CloseWindow();
    }
}
