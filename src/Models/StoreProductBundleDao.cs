using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbStoreProductBundle = IXNETEC.Models.DB.StoreProductBundle;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the store_product_bundle rows of the game data into business objects (read-only).
    /// </summary>
    public static class StoreProductBundleDao
    {
        private static IXNETEC.Business.StoreProductBundle Map(DbStoreProductBundle storeProductBundle)
        {
            return new IXNETEC.Business.StoreProductBundle
            {
                StoreProductBundleId = storeProductBundle.StoreProductBundleId,
                StoreProductId = storeProductBundle.StoreProductId,
                CurrencyType = storeProductBundle.CurrencyType,
                Amount = storeProductBundle.Amount,
                TraderId = storeProductBundle.TraderId,
                DecorationId = storeProductBundle.DecorationId
            };
        }

        public static IEnumerable<IXNETEC.Business.StoreProductBundle> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbStoreProductBundle>().ToList().Select(x => Map(x));
        }
    }
}
