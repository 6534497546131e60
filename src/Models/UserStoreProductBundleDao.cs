using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_store_product_bundle rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserStoreProductBundleDao
    {
        /// <summary>
        /// Keyed by UserStoreProductBundleId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserStoreProductBundle> _dbObjectDictionary = new Dictionary<int, UserStoreProductBundle>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserStoreProductBundle Map(IXNETEC.Business.UserStoreProductBundle userStoreProductBundle)
        {
            var result = _dbObjectDictionary.ContainsKey(userStoreProductBundle.UserStoreProductBundleId) ? _dbObjectDictionary[userStoreProductBundle.UserStoreProductBundleId] : new UserStoreProductBundle();
            result.UserStoreProductBundleId = userStoreProductBundle.UserStoreProductBundleId;
            result.StoreProductId = userStoreProductBundle.StoreProductId;
            result.RemainTime = userStoreProductBundle.RemainTime;
            result.Purchased = userStoreProductBundle.Purchased;
            return result;
        }

        static IXNETEC.Business.UserStoreProductBundle Map(IXNETEC.Models.DB.UserStoreProductBundle userStoreProductBundle)
        {
            return new IXNETEC.Business.UserStoreProductBundle
            {
                UserStoreProductBundleId = userStoreProductBundle.UserStoreProductBundleId,
                StoreProductId = userStoreProductBundle.StoreProductId,
                RemainTime = userStoreProductBundle.RemainTime,
                Purchased = userStoreProductBundle.Purchased
            };
        }

        public static IEnumerable<IXNETEC.Business.UserStoreProductBundle> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserStoreProductBundle>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserStoreProductBundleId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserStoreProductBundle userStoreProductBundle)
        {
            var obj = Map(userStoreProductBundle);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserStoreProductBundleId, obj);

            userStoreProductBundle.UserStoreProductBundleId = obj.UserStoreProductBundleId;
        }

        public static void Save(this IXNETEC.Business.UserStoreProductBundle userStoreProductBundle)
        {
            Map(userStoreProductBundle).Save();
        }

        #endregion
    }
}
