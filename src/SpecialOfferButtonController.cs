/*
 * Shows a timed special-offer button for one SpecialOfferButtonID. Awake hides the button,
 * subscribes to specialOfferManager and asks it to activate an offer for this id. The activation
 * event calls RenderOffer, which shows the button and runs UpdateView every second until the time
 * left drops below zero. When the offer is bought, the button hides and asks for the next
 * available offer.
 */
using UnityEngine;
using TMPro;

public class SpecialOfferButtonController : MonoBehaviour
{
    public TextMeshProUGUI timerText;

    public SpecialOfferButtonID id;

    Google2u.SpecialOfferDataRow currentActiveOffer;

    void Awake()
    {
        // Handlers are attached before the request below, so an activation raised during that call
        // still reaches this button.
        Singleton<Core>.Instance.specialOfferManager.OnSpecialOfferActivated += SpecialOfferActivatedHandler;
        Singleton<Core>.Instance.specialOfferManager.OnSpecialOfferBought += SpecialOfferBoughtHandler;

        gameObject.SetActive(false);
        Singleton<Core>.Instance.specialOfferManager.ActivateAvailableOfferForButtonID(id);
    }

    void OnDestroy()
    {
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.specialOfferManager.OnSpecialOfferActivated -= SpecialOfferActivatedHandler;
        Singleton<Core>.Instance.specialOfferManager.OnSpecialOfferBought -= SpecialOfferBoughtHandler;
    }

    void OnEnable()
    {
        Utilities.TweenPunchScaleButton(transform);
    }

    void OnDisable()
    {
        DG.Tweening.DOTween.Kill(transform);
    }

    public void SpecialOfferActivatedHandler(SpecialOfferButtonID id, Google2u.SpecialOfferDataRow data)
    {
        // Events for every button ID reach each button, and those for other IDs are ignored.
        if (this.id != id) return;

        RenderOffer(data);
    }

    public void SpecialOfferBoughtHandler(SpecialOfferButtonID id, Google2u.SpecialOfferDataRow data)
    {
        if (this.id != id) return;

        gameObject.SetActive(false);
        Singleton<Core>.Instance.specialOfferManager.ActivateAvailableOfferForButtonID(id);
    }

    public void RenderOffer(Google2u.SpecialOfferDataRow data)
    {
        gameObject.SetActive(true);
        currentActiveOffer = data;
        // Cancelling first keeps an offer that is rendered again from running two timers.
        CancelInvoke("UpdateView");
        InvokeRepeating("UpdateView", 0, 1);

        // Offer 1 also tries to open the promo dialogue.
        if (data._OfferID == 1)
        {
            Singleton<Core>.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.IAP_Promo, false);
        }
    }

    public void OfferEnded()
    {
        gameObject.SetActive(false);
        currentActiveOffer = null;
        CancelInvoke("UpdateView");
    }

    public void UpdateView()
    {
        var diff = Singleton<Core>.Instance.specialOfferManager.GetOfferTimeLeft(currentActiveOffer);

        if (diff < 0)
        {
            OfferEnded();
        }
        timerText.text = Singleton<Core>.Instance.cooldownManager.GetCooldownTextFromTimeLeft(diff);
    }

    public void OnClick()
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/SpecialOffer/" + currentActiveOffer._PrefabName, currentActiveOffer);
    }
}
