/*
 * Manages the social energy counter, whose value and cap live in the saved player data, as a
 * global panel. Spending from a full counter starts a refill cooldown, and Update asks the base
 * panel to refill on that cooldown every frame. TrySubtract spends only when enough is held.
 * Otherwise it opens a prompt that points to a stamina drink in storage, to the shop, or to plain
 * text, in that order of preference.
 */
using UnityEngine;
using System;
using Lean.Localization;

public class SocialEnergyManager : GlobalPanelBase
{
    /// <summary>
    /// This is the same duration for both the cooldown start in Subtract and the refill check in
    /// Update.
    /// </summary>
    public const float REFILL_BASE_COOLDOWN = 5;

    public const int SEND_ENERGY_AMOUNT = 1;
    public const int SEND_MAGNIFIER_AMOUNT = 10;
    public const int SEND_ENERGY_INFLUENCE_AMOUNT = 1;
    public const int SEND_MAGNIFIER_INFLUENCE_AMOUNT = 2;

    public const string NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY = "social_energy_not_enough";
    public const string WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY = "social_energy_wait_or_buy";
    public const string ASK_USE_BOOSTER_LOCALIZATION_KEY = "social_energy_ask_use_booster";
    public const string SEND_SUCCESS_LOCALIZATION_KEY = "social_send_success";
    public const string SOCIAL_SEND_LIMITED_LOCALIZATION_KEY = "social_send_limited";

    void Awake()
    {
        // The panel type is set in Awake so the base class knows which global panel this is before
        // other start-up code runs.
        type = GlobalPanelType.SocialEnergy;
    }

    public bool isFull
    {
        get
        {
            // The test uses >=, so a value above the cap also counts as full.
            if (SaveManager.playerData.socialEnergy >= SaveManager.playerData.maxSocialEnergy)
                return true;

            return false;
        }
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = new Vector2())
    {
        if (useAnimation)
        {
            // The collect sound plays only when the gain is animated, and it is capped so that
            // many quick gains do not stack.
            SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_exp"), "got_item");
        }

        base.Add(amount, useAnimation, fromPosition);
    }

    public bool HasAmount(double amount)
    {
        // GetValue returns an int, which is widened to compare with the double amount. For
        // example, 3 held against 2.5 needed passes.
        return GetValue() >= amount;
    }

    public bool TrySubtract(double amount, bool useAnimation = true)
    {
        if (HasAmount(amount))
        {
            Subtract(amount, useAnimation);
            return true;
        }

        HandleNotEnoughAmount(amount);
        return false;
    }

    /// <summary>
    /// The options are checked in order: owning a stamina drink offers the storage window;
    /// otherwise an unlocked shop offers the shop; otherwise an info window gives only the message.
    /// </summary>
    public void HandleNotEnoughAmount(double amountNeeded)
    {
        string resourceChecks = string.Format(LeanLocalization.GetTranslationText("need_energy_amount"), Utilities.GetIcon("social_energy"), amountNeeded) + "\n";

        if (Singleton<Core>.Instance.storageManager.GetItemCount(AmuletID.StaminaDrink) > 0)
        {
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(
            LeanLocalization.GetTranslationText(NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY),
            resourceChecks + LeanLocalization.GetTranslationText(ASK_USE_BOOSTER_LOCALIZATION_KEY),
            () =>
            {
                Singleton<Core>.Instance.storageManager.OpenWindow();
            }, null));
        }
        else if (Singleton<Core>.Instance.featuresManager.IsUnlocked(FeaturesID.Shop))
        {
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(
            LeanLocalization.GetTranslationText(NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY),
            resourceChecks + LeanLocalization.GetTranslationText(WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY),
            () =>
            {
                // The confirmation opens the shop at tab 0, sub-tab 1.
                Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 0, subTabIdx = 1 });
            }, null));
        }
        else
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WInfo", LeanLocalization.GetTranslationText(NOT_ENOUGH_SOCIAL_ENERGY_LOCALIZATION_KEY) + "|" + resourceChecks + LeanLocalization.GetTranslationText(WAIT_OR_BUY_BOOSTER_LOCALIZATION_KEY));
    }

    public override void Subtract(double amount, bool useAnim = true)
    {
        // Fullness is checked before spending, because afterwards the counter is below the cap.
        // The refill timer therefore starts when the counter drops from full.
        if (isFull)
            Singleton<Core>.Instance.cooldownManager.StartCooldown(CooldownID.SocialEnergy, REFILL_BASE_COOLDOWN);

        base.Subtract(amount, useAnim);
    }

    public void IncreaseMaxValue(int amount)
    {
        // Only the cap rises; the current energy is not topped up. The save is written at once.
        SaveManager.playerData.maxSocialEnergy += amount;
        SaveManager.SaveGame(true);
    }

    public override int GetMaxValue()
    {
        return SaveManager.playerData.maxSocialEnergy;
    }

    public int GetValue()
    {
        return SaveManager.playerData.socialEnergy;
    }

    void Update()
    {
        RefillOnCooldown(CooldownID.SocialEnergy, REFILL_BASE_COOLDOWN);
    }

    static Action OnAcceptSend;
    static Action OnRejectSend;
}
