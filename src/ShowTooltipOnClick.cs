using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a tooltip naming what an icon stands for when the icon is tapped.
/// </summary>
public class ShowTooltipOnClick : MonoBehaviour
{
    public Image imageContainingTextureForTooltip;

    void OnPointerClick()
    {
        Singleton<Core>.Instance.tooltipManager.ShowTooltip(imageContainingTextureForTooltip.sprite.name, string.Empty, transform.position);
    }
}
