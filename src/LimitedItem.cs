/// <summary>
/// How many of a limited item the player has bought in its period.
/// </summary>
[System.Serializable]
public class LimitedItem
{
    public string id;
    public int count;
    public int limit;
    public LimitedItemType type;
}
