using TMPro;
using UnityEngine;

/// <summary>
/// A panel that shows one of the player's values (coins, gems, energy, tickets …).
/// </summary>
public class GlobalPanelController : MonoBehaviour
{
    public GlobalPanelType type;
    public TextMeshProUGUI valueText;
    protected double displayedValue;

    public virtual void OnEnable()
    {
        UpdateValueToActualTotalValue();
    }

    public virtual void Start()
    {
        UpdateValue();
    }

    public void UpdateValueToActualTotalValue()
    {
        GlobalPanelBase manager = System.Linq.Enumerable.FirstOrDefault(Singleton<Core>.Instance.GetComponents<GlobalPanelBase>(), m => m.type == type);
        displayedValue = manager != null ? manager.Total : 0;
    }

    public void OnCompleteUpdateValue()
    {
        valueText.SetText(Utilities.AddCommas(displayedValue));
    }

    /// <summary>Shows the actual total at once.</summary>
    public void UpdateValue()
    {
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }
}
