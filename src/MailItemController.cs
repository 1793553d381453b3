/*
 * Fills one mail row from a Mail record and handles its two buttons. RenderMail stores the mail
 * and sets the title, sender, relative time and unread marker. It then picks the item and sender
 * sprites by mail type from the shared atlases on Core.Instance. Social, treat and app-request
 * mails also fetch the sender's profile picture from the Facebook Graph API asynchronously.
 * OnButtonClick sends "default" to a detail window, and sends "delete" through a login check, a
 * confirmation dialog and a loading dialog that wraps the mail manager's delete call. RenderMail
 * must run before either button is used, because both read the stored mail.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MailItemController : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtSender;
    public TextMeshProUGUI txtTime;
    public Image imgSender;
    public Image imgItem;
    public Button btnDefault;
    public Button btnRemove;
    public Image iconNew;

    /// <summary>
    /// Set by RenderMail and read later by ShowDetail and DeleteMail.
    /// </summary>
    private Mail mail;

    public void RenderMail(Mail mail, bool allowDelete = true)
    {
        this.mail = mail;

        // Shared by the three mail types below; each call issues its own Graph request for the
        // sender's picture.
        Action<string> LoadDisplayPicture = fbId =>
        {
            FB.API("/" + fbId + "/picture", HttpMethod.GET,
                delegate (IGraphResult result)
                    {
                        // The response arrives later, possibly after this row is destroyed;
                        // Unity's overloaded equality makes a destroyed component compare equal to
                        // null, so the check stops the callback from writing into a dead Image.
                        if (this != null &&
                            result != null &&
                            result.Texture != null)
                        {
                            Texture2D tex = result.Texture;
                            // Pivot (0,0) anchors the sprite at its bottom-left corner.
                            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
                                new Vector2(0, 0));
                            imgSender.sprite = sprite;
                        }
                    });
        };

        txtTitle.text = mail.title;
        txtSender.text = mail.senderName;
        // A default (MinValue) time shows no text instead of an elapsed time.
        txtTime.text = mail.time != DateTime.MinValue ? Utilities.TimeFrom(DateTime.Now, mail.time) : string.Empty;

        btnRemove.gameObject.SetActive(allowDelete);

        iconNew.gameObject.SetActive(!mail.read);

        // Types not listed here leave both sprites as they were, from the prefab or from an
        // earlier render of this row.
        switch (mail.type)
        {
            case MailType.TITLE_NEWS:
                imgItem.sprite = Core.Instance.windowAtlas["menu_notice"];
                imgSender.sprite = Core.Instance.windowAtlas["mail"];
                break;
            case MailType.SOCIAL_HELP:
                // Strips one leading digit and a space, so "3 Milk" becomes "Milk" before the icon
                // lookup; a missing icon falls back to the closed gift.
                var item = Regex.Replace(mail.items[0], @"^\d ", string.Empty);
                if (Core.Instance.iconsAtlas.ContainsKey(item))
                {
                    imgItem.sprite = Core.Instance.iconsAtlas[item];
                }
                else
                {
                    imgItem.sprite = Core.Instance.windowAtlas["gift_closed"];
                }
                LoadDisplayPicture(mail.senderId);
                break;
            case MailType.IAP_TREAT:
                // The title doubles as the sprite key, so "Golden Apple" is looked up as
                // "golden_apple".
                var treat = mail.title.Replace(' ', '_').ToLower();
                if (Core.Instance.windowAtlas.ContainsKey(treat))
                {
                    imgItem.sprite = Core.Instance.windowAtlas[treat];
                }
                else
                {
                    imgItem.sprite = Core.Instance.windowAtlas["gift_closed"];
                }

                LoadDisplayPicture(mail.senderId);
                break;
            case MailType.APPREQUEST_ITEMS:
                var appRequestItem = Regex.Replace(mail.items[0], @"^\d ", string.Empty);
                // Unlike SOCIAL_HELP there is no fallback sprite here; a missing key is logged,
                // and imgItem keeps whatever sprite it had.
                try
                {
                    imgItem.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(appRequestItem)];
                }
                catch (KeyNotFoundException)
                {
                    Debug.LogException(new Exception("MailItemController.RenderMail.APPREQUEST_ITEMS. KeyNotFoundException on iconAtlas for : " + appRequestItem));
                }
                LoadDisplayPicture(mail.senderId);
                break;
            case MailType.REFERRAL:
                imgItem.sprite = Core.Instance.windowAtlas["gift_closed"];
                imgSender.sprite = Core.Instance.windowAtlas["mail"];
                break;
        }
    }

    /// <summary>
    /// Messages other than "default" and "delete" only play the click sound.
    /// </summary>
    public void OnButtonClick(string message)
    {
        SoundManager.PlaySFX("button_click");
        switch (message)
        {
            case "default":
                ShowDetail();
                break;
            case "delete":
                DeleteMail();
                break;
        }
    }

    private void ShowDetail()
    {
        var go = Instantiate(Resources.Load("Windows/AllScene/WMailDetail") as GameObject);
        // The detail window offers deletion for every mail type except IAP_TREAT.
        go.GetComponent<WMailDetail>().RenderMail(mail, mail.type != MailType.IAP_TREAT);
        go.GetComponent<WindowController>().ShowWindow();
    }

    private void DeleteMail()
    {
        // Without a PlayFab session the user only sees a message dialog, and nothing is deleted.
        if (!PlayfabManager.IsLoggedIn)
        {
            var facebookLoginRequired = LeanLocalization.GetTranslationText("facebook_login_required");
            Core.Instance.windowManager.CreateAndShowMessageDialog(facebookLoginRequired, true, false);
            return;
        }

        var title = LeanLocalization.GetTranslationText("confirm");
        var message = LeanLocalization.GetTranslationText("confirm_delete_mail");
        Action confirmAction = () =>
        {
            // This dialog stays open until the delete call answers: success closes it, and failure
            // turns it into a closeable error message.
            var winfo = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
            Core.Instance.mailManager.DeleteMail(mail,
                () => { winfo.GetComponent<WindowController>().CloseWindow(); },
                error =>
                {
                    winfo.SetIsLoading(false);
                    winfo.SetCloseable(true);
                    winfo.SetMessage(LeanLocalization.GetTranslationText("playfab_connecting_server_fail"));
                });
        };
        Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation",
            new WConfirmationData(title, message, confirmAction));
    }
}
