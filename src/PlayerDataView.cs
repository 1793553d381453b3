/*
 * Shows a summary of one PlayerData snapshot: coins, gems, level, total stars, storage and
 * material counts, and bought decor. It also wires a button that runs a caller-supplied action,
 * optionally behind a localized confirmation. Awake looks up every child by a fixed path, so the
 * prefab hierarchy must match those names. SetState switches between the data layout (0), a
 * loading spinner (1) and a text message (2). RenderData forces state 0 and ShowMessage forces
 * state 2, so a caller can show loading while it fetches and then either result.
 */
using System;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayerDataView : MonoBehaviour
{
    /// <summary>
    /// Localization key for the confirmation text; if it is left empty, the use button runs the
    /// action at once.
    /// </summary>
    public string confirmationMessagePhrase;
    private TextMeshProUGUI txtCaption;
    private TextMeshProUGUI txtTimestamp;
    private GameObject iconMoney;
    private TextMeshProUGUI txtMoney;
    private GameObject iconGem;
    private TextMeshProUGUI txtGem;
    private GameObject iconLevel;
    private TextMeshProUGUI txtLevel;
    private GameObject iconMastery;
    private TextMeshProUGUI txtMastery;
    private GameObject iconMaterials;
    private TextMeshProUGUI txtMaterials;
    private GameObject iconStorage;
    private TextMeshProUGUI txtStorage;
    private GameObject iconDecor;
    private TextMeshProUGUI txtDecor;
    private Button btnUse;
    private GameObject loadingSpinner;
    private TextMeshProUGUI txtMessage;

    private void Awake()
    {
        // transform.Find returns null for a missing path, so a renamed child makes Awake throw on
        // these lookups.
        txtCaption = transform.Find("caption/txtCaption").GetComponent<TextMeshProUGUI>();
        txtTimestamp = transform.Find("caption/txtTimestamp").GetComponent<TextMeshProUGUI>();
        iconMoney = transform.Find("iconMoney").gameObject;
        txtMoney = transform.Find("txtMoney").GetComponent<TextMeshProUGUI>();
        iconGem = transform.Find("iconGem").gameObject;
        txtGem = transform.Find("txtGem").GetComponent<TextMeshProUGUI>();
        iconLevel = transform.Find("iconLevel").gameObject;
        txtLevel = transform.Find("txtLevel").GetComponent<TextMeshProUGUI>();
        iconMastery = transform.Find("iconMastery").gameObject;
        txtMastery = transform.Find("txtMastery").GetComponent<TextMeshProUGUI>();
        iconMaterials = transform.Find("iconMaterials").gameObject;
        txtMaterials = transform.Find("txtMaterials").GetComponent<TextMeshProUGUI>();
        iconStorage = transform.Find("iconStorage").gameObject;
        txtStorage = transform.Find("txtStorage").GetComponent<TextMeshProUGUI>();
        iconDecor = transform.Find("iconDecor").gameObject;
        txtDecor = transform.Find("txtDecor").GetComponent<TextMeshProUGUI>();
        btnUse = transform.Find("btnUse").GetComponent<Button>();
        loadingSpinner = transform.Find("loadingSpinner").gameObject;
        txtMessage = transform.Find("txtMessage").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// The timestamp is shown exactly as given, with no formatting.
    /// </summary>
    public void RenderData(string timestamp, PlayerData data, Action useAction)
    {
        SetState(0);

        txtTimestamp.text = timestamp;
        txtMoney.text = Utilities.AddCommas(data.totalCoins);
        txtGem.text = data.totalGems.ToString();
        txtLevel.text = data.playerLevel.ToString();

        // Mastery is the sum of the stars across all scenes; for example, scenes with 3, 2 and 0
        // stars give 5.
        var mastery = 0;
        foreach (var star in data.sceneCurrentStars)
        {
            mastery += star;
        }
        txtMastery.text = mastery.ToString();

        var materials = 0;
        var storage = 0;
        // Storage adds up every item's count, while materials adds only Material entries, so with
        // non-negative counts materials never exceeds storage.
        foreach (var item in data.storageItems)
        {
            storage += item.count;
            if (item.type == StorageItemType.Material)
            {
                materials += item.count;
            }
        }
        txtMaterials.text = materials.ToString();
        txtStorage.text = storage.ToString();

        var decor = 0;

        // Each entry is treated as a bit set and its set bits are counted; an entry of 11 (binary
        // 1011) adds 3.
        for (int i = 0, count = data.decorItemBought.Count; i < count; i++)
        {
            decor += Utilities.BitCount(data.decorItemBought[i]);
        }

        txtDecor.text = decor.ToString();

        // Clearing the listeners first keeps repeated RenderData calls from stacking handlers, so
        // a click runs only the latest action.
        btnUse.onClick.RemoveAllListeners();
        btnUse.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(confirmationMessagePhrase))
            {
                string confirmationMessage = LeanLocalization.GetTranslationText(this.confirmationMessagePhrase);
                // The confirmation dialog has an empty title, and the action runs only if the user
                // confirms.
                WConfirmationData confirmationData = new WConfirmationData(string.Empty, confirmationMessage, () =>
                {
                    if (useAction != null)
                    {
                        useAction();
                    }
                });
                Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", confirmationData);
            }
            else if (useAction != null)
            {
                useAction();
            }
        });
    }

    /// <summary>
    /// Any value other than 0, 1 or 2 hides the data, the spinner and the message alike; the
    /// caption text is never toggled and stays visible in every state.
    /// </summary>
    public void SetState(int state)
    {
        txtTimestamp.gameObject.SetActive(state == 0);
        iconMoney.SetActive(state == 0);
        txtMoney.gameObject.SetActive(state == 0);
        iconGem.SetActive(state == 0);
        txtGem.gameObject.SetActive(state == 0);
        iconLevel.SetActive(state == 0);
        txtLevel.gameObject.SetActive(state == 0);
        iconMastery.SetActive(state == 0);
        txtMastery.gameObject.SetActive(state == 0);
        iconMaterials.SetActive(state == 0);
        txtMaterials.gameObject.SetActive(state == 0);
        iconStorage.SetActive(state == 0);
        txtStorage.gameObject.SetActive(state == 0);
        iconDecor.SetActive(state == 0);
        txtDecor.gameObject.SetActive(state == 0);
        btnUse.gameObject.SetActive(state == 0);

        loadingSpinner.SetActive(state == 1);

        txtMessage.gameObject.SetActive(state == 2);
    }

    public void ShowMessage(string message)
    {
        txtMessage.text = message;
        SetState(2);
    }
}
