using System.Collections.Generic;

/// <summary>
/// Tells who counts trades (quest tasks) that a trade with an NPC was made, and what it gave.
/// </summary>
public class TradeManager
{
    public delegate void TradePerformedEventHandler(List<RegularData> rewards);
    public event TradePerformedEventHandler TradePerformed;

    public void TriggerTradePerformed(List<RegularData> rewards)
    {
        if (TradePerformed != null) TradePerformed(rewards);
    }
}
