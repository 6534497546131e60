namespace IXNETEC.Business
{
    /// <summary>
    /// One item inside a store bundle (config row).
    /// </summary>
    public class StoreProductBundle
    {
        public int StoreProductBundleId { get; set; }
        public int StoreProductId { get; set; }
        public string CurrencyType { get; set; }
        public long Amount { get; set; }
        public int TraderId { get; set; }
        public int DecorationId { get; set; }
    }
}
