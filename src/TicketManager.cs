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
}
