/*
 * When the object starts, locationString picks which set of tips to request from the tips manager,
 * and the returned text is split on '|' into a title and a body.
 */
using UnityEngine;
using TMPro;

public class TipsAndFactController : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtContent;

    public string locationString;

    void Start()
    {
        TipsLocation location = TipsLocation.SummaryAll;
        locationString = locationString.Trim();
        switch (locationString)
        {
            // Matching is case-sensitive after trimming; any other value logs an error and falls
            // back to the summary set.
            case "":
            case "all":
                location = TipsLocation.SummaryAll;
                break;
            case "ho":
                location = TipsLocation.SummaryHO;
                break;
            default:
                {
                    Debug.LogError($"TipsAndFactController: location {locationString} not being handled, defaulted to all");
                    location = TipsLocation.SummaryAll;
                    break;
                }
        }
        string tips = Core.Instance.tipsAndFactsManager.GetTips(location);
        string[] split = tips.Split('|');
        // With no '|' the whole text is shown as content and the title is cleared; "A|B|C" shows A
        // and B and drops C.
        if (split.Length > 1)
        {
            txtTitle.text = split[0];
            txtContent.text = split[1];
        }
        else
        {
            txtTitle.text = string.Empty;
            txtContent.text = split[0];
        }
    }
}
