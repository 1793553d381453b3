/// <summary>
/// One reward or cost: what it is, how many, and its icon (an icons atlas key, null for none).
/// </summary>
public struct RegularData
{
    public RegularType type;
    public string name;
    public int amount;
    public string texture;
    public int idx;
    public object additionalData;
}
