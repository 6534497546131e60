using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_trader rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserTraderDao
    {
        /// <summary>
        /// Keyed by UserTraderId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserTrader> _dbObjectDictionary = new Dictionary<int, UserTrader>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserTrader Map(IXNETEC.Business.UserTrader userTrader)
        {
            var result = _dbObjectDictionary.ContainsKey(userTrader.UserTraderId) ? _dbObjectDictionary[userTrader.UserTraderId] : new UserTrader();
            result.UserTraderId = userTrader.UserTraderId;
            result.TraderId = userTrader.TraderId;
            result.Level = userTrader.Level;
            result.EarnCoinRemainTime = userTrader.EarnCoinRemainTime;
            result.EarnLearningRemainTime = userTrader.EarnLearningRemainTime;
            result.ActionRemainTime = userTrader.ActionRemainTime;
            result.ActionType = userTrader.ActionType;
            result.IsOwned = userTrader.IsOwned;
            result.IsNew = userTrader.IsNew;
            return result;
        }

        static IXNETEC.Business.UserTrader Map(IXNETEC.Models.DB.UserTrader userTrader)
        {
            return new IXNETEC.Business.UserTrader
            {
                UserTraderId = userTrader.UserTraderId,
                TraderId = userTrader.TraderId,
                Level = userTrader.Level,
                EarnCoinRemainTime = userTrader.EarnCoinRemainTime,
                EarnLearningRemainTime = userTrader.EarnLearningRemainTime,
                ActionRemainTime = userTrader.ActionRemainTime,
                ActionType = userTrader.ActionType,
                IsOwned = userTrader.IsOwned,
                IsNew = userTrader.IsNew
            };
        }

        public static IEnumerable<IXNETEC.Business.UserTrader> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserTrader>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserTraderId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserTrader userTrader)
        {
            var obj = Map(userTrader);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserTraderId, obj);

            userTrader.UserTraderId = obj.UserTraderId;
        }

        public static void Save(this IXNETEC.Business.UserTrader userTrader)
        {
            Map(userTrader).Save();
        }

        #endregion
    }
}
