/// <summary>
/// What the shop opens on: tab, sub-tab, the price multiplier of its market and where its list is scrolled.
/// </summary>
public class WShopData
{
    public int tabIdx;
    public int subTabIdx;
    public float iapMultiplier = 1f;
    public float scrollPosition;
}
