using System;
using System.Collections.Generic;
using Lean.Localization;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The player's inbox, kept on the server in the player's user data "mails" (a JSON list of Mail that the server's
/// scripts add to): fetched and deleted through PlayFab, so it needs the player signed in.
/// </summary>
public class MailManager
{
    public enum REQUEST_STATUS
    {
        REQUESTING,
        SUCCESS,
        FAIL
    }

    const string MailsKey = "mails";

    public List<Mail> mails = new List<Mail>();

    public event Action<REQUEST_STATUS, string> RequestStatusChanged;
    public event Action<List<Mail>> MailsFetched;
    public event Action<Mail> MailRead;
    public event Action<Mail> MailDeleted;

    void SetStatus(REQUEST_STATUS status, string message)
    {
        if (RequestStatusChanged != null) RequestStatusChanged(status, message);
    }

    public void FetchMails()
    {
        SetStatus(REQUEST_STATUS.REQUESTING, string.Empty);
        if (!PlayfabManager.IsLoggedIn)
        {
            SetStatus(REQUEST_STATUS.FAIL, LeanLocalization.GetTranslationText("playfab_not_connected"));
            return;
        }
        PlayFabClientAPI.GetUserData(new GetUserDataRequest { Keys = new List<string> { MailsKey } }, result =>
        {
            UserDataRecord record;
            mails = result.Data.TryGetValue(MailsKey, out record) ? JsonConvert.DeserializeObject<List<Mail>>(record.Value) : new List<Mail>();
            SetStatus(REQUEST_STATUS.SUCCESS, string.Empty);
            if (MailsFetched != null) MailsFetched(mails);
        }, error => SetStatus(REQUEST_STATUS.FAIL, error.ErrorMessage));
    }

    /// <summary>Marks a mail read, here and on the server.</summary>
    public void ReadMail(Mail mail)
    {
        if (mail.read) return;
        mail.read = true;
        if (PlayfabManager.IsLoggedIn)
        {
            Singleton<Core>.Instance.playfabManager.UpdateUserData(MailsKey, JsonConvert.SerializeObject(mails));
        }
        if (MailRead != null) MailRead(mail);
    }

    /// <summary>Removes the mail from the inbox on the server, then from mails.</summary>
    public void DeleteMail(Mail mail, Action onDeleted, Action<PlayFabError> onError)
    {
        List<Mail> kept = new List<Mail>(mails);
        kept.Remove(mail);
        Singleton<Core>.Instance.playfabManager.UpdateUserData(MailsKey, JsonConvert.SerializeObject(kept), result =>
        {
            mails.Remove(mail);
            if (MailDeleted != null) MailDeleted(mail);
            if (onDeleted != null) onDeleted();
        }, onError);
    }
}
