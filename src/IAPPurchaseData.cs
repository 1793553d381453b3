using System;

/// <summary>
/// A store purchase: pending until its rewards are granted, then kept as purchased.
/// </summary>
[Serializable]
public class IAPPurchaseData
{
    public string id;
    public DateTime purchaseDate;
}
