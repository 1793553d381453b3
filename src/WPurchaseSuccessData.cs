using System.Collections.Generic;

/// <summary>
/// What WPurchaseSuccess shows: the bought item's picture (a window atlas key) and name, an optional title and text
/// (null for the usual ones) and the rewards it grants when it closes; productID is the purchase it takes off the
/// pending list then.
/// </summary>
public class WPurchaseSuccessData
{
    public string productID;
    public string imgTextureName;
    public string title;
    public string infoDescription;
    public string itemName;
    public List<RegularData> rewards;
}
