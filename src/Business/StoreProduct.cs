/*
 * Holds one store product config row as plain get/set properties with no logic. StoreProductBundle
 * and UserStoreProductBundle rows point back to it through StoreProductId.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// A product of the store (config row).
    /// </summary>
    public class StoreProduct
    {
        public int StoreProductId { get; set; }
        public string Name { get; set; }
        public string ProductType { get; set; }
        public int Duration { get; set; }
        public long Amount { get; set; }
        public string Bonus { get; set; }
        public string Description { get; set; }
        public string Sku { get; set; }
        public string PurchaseType { get; set; }
        /// <summary>
        /// PurchaseCost is a float, unlike the long Amount.
        /// </summary>
        public float PurchaseCost { get; set; }
        public string Icon { get; set; }
        public int BundleDuration { get; set; }
        public string BundleValue { get; set; }
    }
}
