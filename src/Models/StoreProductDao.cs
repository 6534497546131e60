using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbStoreProduct = IXNETEC.Models.DB.StoreProduct;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the store_product rows of the game data into business objects (read-only).
    /// </summary>
    public static class StoreProductDao
    {
        private static IXNETEC.Business.StoreProduct Map(DbStoreProduct storeProduct)
        {
            return new IXNETEC.Business.StoreProduct
            {
                StoreProductId = storeProduct.StoreProductId,
                Name = storeProduct.Name,
                ProductType = storeProduct.ProductType,
                Duration = storeProduct.Duration,
                Amount = storeProduct.Amount,
                Bonus = storeProduct.Bonus,
                Description = storeProduct.Description,
                Sku = storeProduct.Sku,
                PurchaseType = storeProduct.PurchaseType,
                PurchaseCost = storeProduct.PurchaseCost,
                Icon = storeProduct.Icon,
                BundleDuration = storeProduct.BundleDuration,
                BundleValue = storeProduct.BundleValue
            };
        }

        public static IEnumerable<IXNETEC.Business.StoreProduct> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbStoreProduct>().ToList().Select(x => Map(x));
        }
    }
}
