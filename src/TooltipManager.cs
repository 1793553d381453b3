/*
 * Shows one reusable tooltip on a layer, plus floating texts for what the player got or paid. The
 * constructor builds the tooltip object with a title child and a text child and leaves it hidden.
 * ShowTooltip fills, places and sizes it, and HideTooltipImmediately hides it. Both share
 * shownCount, so a later show or hide can cancel a delayed show.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// One tooltip on the top layer: a title and a text shown at a point (after an optional delay) until hidden.
/// </summary>
public class TooltipManager
{
    public GameObject tooltipWidget;
    readonly TextMeshProUGUI titleText;
    readonly TextMeshProUGUI descriptionText;
    /// <summary>
    /// Goes up by one on every hide. A delayed show opens the tooltip only if this count is
    /// unchanged when its delay ends.
    /// </summary>
    int shownCount;

    public TooltipManager(Transform layer)
    {
        tooltipWidget = new GameObject("Tooltip");
        tooltipWidget.transform.SetParent(layer, false);
        titleText = AddText("Title");
        descriptionText = AddText("Text");
        tooltipWidget.SetActive(false);
    }

    TextMeshProUGUI AddText(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(tooltipWidget.transform, false);
        return go.AddComponent<TextMeshProUGUI>();
    }

    public void ShowTooltip(string title, string text, Vector3 position, TooltipArrow arrow = TooltipArrow.AUTO, float width = 300, float delay = 0)
    {
        // Hiding first also raises shownCount, so a delayed show still pending from an earlier
        // call will not open this tooltip.
        HideTooltipImmediately();
        titleText.text = title;
        descriptionText.text = text;
        tooltipWidget.transform.position = position;
        ((RectTransform)tooltipWidget.transform).sizeDelta = new Vector2(width, ((RectTransform)tooltipWidget.transform).sizeDelta.y);
        // Example: the count is 4 here and delay is 1 second. If HideTooltipImmediately runs
        // within that second, the count becomes 5 and the delayed call does nothing.
        int shown = shownCount;
        if (delay > 0) DOVirtual.DelayedCall(delay, () => { if (shown == shownCount) tooltipWidget.SetActive(true); });
        else tooltipWidget.SetActive(true);
    }

    /// <summary>A short text (what the player got or paid) that floats up from a point and goes.</summary>
    public void ShowGotSomethingText(string text, Vector2 position, Color color, int fontSize)
    {
        GameObject go = new GameObject("GotSomethingText");
        // Parented to the tooltip's layer rather than the tooltip, so hiding the tooltip does not
        // hide these texts.
        go.transform.SetParent(tooltipWidget.transform.parent, false);
        go.transform.position = position;
        TextMeshProUGUI label = go.AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.color = color;
        label.fontSize = fontSize;
        // Rises one world unit over one second, then destroys its own object.
        go.transform.DOMoveY(position.y + 1f, 1f).OnComplete(() => Object.Destroy(go));
    }

    public void HideTooltipImmediately()
    {
        shownCount++;
        tooltipWidget.SetActive(false);
    }
}
