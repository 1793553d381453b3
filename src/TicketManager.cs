/// <summary>
/// The player's tickets, spent to play a mini-game round again.
/// </summary>
public class TicketManager : GlobalPanelBase
{
    void Awake()
    {
        type = GlobalPanelType.Ticket;
    }

    public int GetValue()
    {
        return (int)Total;
    }

    protected override void OnNotEnough(double amount)
    {
        Singleton<Core>.Instance.windowManager.ShowInfo(Lean.Localization.LeanLocalization.GetTranslationText("not_enough_ticket"));
    }
}
