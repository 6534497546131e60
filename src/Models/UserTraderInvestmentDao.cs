/*
 * Converts the business UserTraderInvestment to and from its database row, and offers load,
 * create, save and remove as extension methods on the business type. GetAll reads the whole table
 * and refills a static cache of row objects keyed by id. The business-to-row Map reuses a cached
 * row when one exists, so Save and Remove act on the same instance that the table read returned.
 * If GetAll has not run, Map builds a new row from the business fields alone.
 */
using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    public static class UserTraderInvestmentDao
    {
        /// <summary>
        /// Row cache keyed by UserTraderInvestmentId. Each GetAll replaces it entirely, and Create
        /// adds to it.
        /// </summary>
        private static Dictionary<int, UserTraderInvestment> _dbObjectDictionary = new Dictionary<int, UserTraderInvestment>();

        #region Map

        static UserTraderInvestment Map(IXNETEC.Business.UserTraderInvestment userTraderInvestment)
        {
            // When the id is cached, every field is copied over the existing row, so any members
            // of the row not set here keep their values.
            var result = _dbObjectDictionary.ContainsKey(userTraderInvestment.UserTraderInvestmentId) ? _dbObjectDictionary[userTraderInvestment.UserTraderInvestmentId] : new UserTraderInvestment();
            result.UserTraderInvestmentId = userTraderInvestment.UserTraderInvestmentId;
            result.TraderInvestmentId = userTraderInvestment.TraderInvestmentId;
            result.Spot = userTraderInvestment.Spot;
            result.LotCount = userTraderInvestment.LotCount;
            result.TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfigId;
            result.BuyPrice = userTraderInvestment.BuyPrice;
            result.TargetPrice = userTraderInvestment.TargetPrice;
            result.TargetPercentage = userTraderInvestment.TargetPercentage;
            result.SellPrice = userTraderInvestment.SellPrice;
            result.SellPercentage = userTraderInvestment.SellPercentage;
            result.ActionType = userTraderInvestment.ActionType;
            result.RemainTime = userTraderInvestment.RemainTime;
            return result;
        }

        static IXNETEC.Business.UserTraderInvestment Map(IXNETEC.Models.DB.UserTraderInvestment userTraderInvestment)
        {
            var result = new IXNETEC.Business.UserTraderInvestment()
            {
                UserTraderInvestmentId = userTraderInvestment.UserTraderInvestmentId,
                TraderInvestmentId = userTraderInvestment.TraderInvestmentId,
                Spot = userTraderInvestment.Spot,
                LotCount = userTraderInvestment.LotCount,
                TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfigId,
                BuyPrice = userTraderInvestment.BuyPrice,
                TargetPrice = userTraderInvestment.TargetPrice,
                TargetPercentage = userTraderInvestment.TargetPercentage,
                SellPrice = userTraderInvestment.SellPrice,
                SellPercentage = userTraderInvestment.SellPercentage,
                ActionType = userTraderInvestment.ActionType,
                RemainTime = userTraderInvestment.RemainTime
            };

            return result;
        }

        public static IEnumerable<IXNETEC.Business.UserTraderInvestment> GetAll()
        {
            // ToList materialises the table once, so the cache and the returned sequence are built
            // from the same row objects.
            var userTraderInvestmentList = IDataAccessObjectExtensionMethods.Connection.Table<UserTraderInvestment>().ToList();
            // ToDictionary throws if two rows share an id.
            _dbObjectDictionary = userTraderInvestmentList.ToDictionary(x => x.UserTraderInvestmentId);

            // Select is lazy, so each enumeration of the result builds new business objects.
            return userTraderInvestmentList.Select(x => Map(x));
        }

        public static void Create(this IXNETEC.Business.UserTraderInvestment userTraderInvestment)
        {
            var obj = Map(userTraderInvestment);
            obj.Create();
            // The key is read after obj.Create(), so it is the id the row holds after creation.
            // Dictionary.Add throws if that id is already cached.
            _dbObjectDictionary.Add(obj.UserTraderInvestmentId, obj);

            // The business object gets the row's id back, so later Save and Remove calls find the
            // cached row.
            userTraderInvestment.UserTraderInvestmentId = obj.UserTraderInvestmentId;
        }

        public static void Save(this IXNETEC.Business.UserTraderInvestment userTraderInvestment)
        {
            Map(userTraderInvestment).Save();
        }

        public static void Remove(this IXNETEC.Business.UserTraderInvestment userTraderInvestment)
        {
            Map(userTraderInvestment).Remove();
        }

        #endregion
    }
}
