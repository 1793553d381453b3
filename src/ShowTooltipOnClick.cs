using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a tooltip about its object when clicked: the title and text it is given (phrase keys unless isRawText), or
/// else the name of the icon that imageContainingTextureForTooltip shows.
/// </summary>
public class ShowTooltipOnClick : MonoBehaviour
{
    public bool isRawText;
    public string tooltipTitleText;
    public string tooltipDescriptionText;
    public Image imageContainingTextureForTooltip;

    public void OnClick()
    {
        string title = tooltipTitleText, text = tooltipDescriptionText ?? string.Empty;
        if (imageContainingTextureForTooltip != null && imageContainingTextureForTooltip.sprite != null)
        {
            title = imageContainingTextureForTooltip.sprite.name.Replace('_', ' ').ToTitleCase();
        }
        else if (!isRawText)
        {
            title = LeanLocalization.GetTranslationText(title) ?? title;
            text = LeanLocalization.GetTranslationText(text) ?? text;
        }
        Singleton<Core>.Instance.tooltipManager.ShowTooltip(title, text, transform.position);
    }
}
