using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_recommend_trader rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserRecommendTraderDao
    {
        /// <summary>
        /// Keyed by UserRecommendTraderId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserRecommendTrader> _dbObjectDictionary = new Dictionary<int, UserRecommendTrader>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserRecommendTrader Map(IXNETEC.Business.UserRecommendTrader userRecommendTrader)
        {
            var result = _dbObjectDictionary.ContainsKey(userRecommendTrader.UserRecommendTraderId) ? _dbObjectDictionary[userRecommendTrader.UserRecommendTraderId] : new UserRecommendTrader();
            result.UserRecommendTraderId = userRecommendTrader.UserRecommendTraderId;
            result.TraderId = userRecommendTrader.TraderId;
            result.ActionType = userRecommendTrader.ActionType;
            result.ActionRemainTime = userRecommendTrader.ActionRemainTime;
            return result;
        }

        static IXNETEC.Business.UserRecommendTrader Map(IXNETEC.Models.DB.UserRecommendTrader userRecommendTrader)
        {
            return new IXNETEC.Business.UserRecommendTrader
            {
                UserRecommendTraderId = userRecommendTrader.UserRecommendTraderId,
                TraderId = userRecommendTrader.TraderId,
                ActionType = userRecommendTrader.ActionType,
                ActionRemainTime = userRecommendTrader.ActionRemainTime
            };
        }

        public static IEnumerable<IXNETEC.Business.UserRecommendTrader> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserRecommendTrader>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserRecommendTraderId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserRecommendTrader userRecommendTrader)
        {
            var obj = Map(userRecommendTrader);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserRecommendTraderId, obj);

            userRecommendTrader.UserRecommendTraderId = obj.UserRecommendTraderId;
        }

        public static void Save(this IXNETEC.Business.UserRecommendTrader userRecommendTrader)
        {
            Map(userRecommendTrader).Save();
        }

        #endregion
    }
}
