namespace Windows.AllScene
{
    /// <summary>
    /// The store product that WPromoIAP offers.
    /// </summary>
    public class WPromoIAPData
    {
        public Google2u.IAPDataRow dataRow;
    }
}
