using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_decoration_trader rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserDecorationTraderDao
    {
        /// <summary>
        /// Keyed by UserDecorationTraderId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserDecorationTrader> _dbObjectDictionary = new Dictionary<int, UserDecorationTrader>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserDecorationTrader Map(IXNETEC.Business.UserDecorationTrader userDecorationTrader)
        {
            var result = _dbObjectDictionary.ContainsKey(userDecorationTrader.UserDecorationTraderId) ? _dbObjectDictionary[userDecorationTrader.UserDecorationTraderId] : new UserDecorationTrader();
            result.UserDecorationTraderId = userDecorationTrader.UserDecorationTraderId;
            result.DecorationId = userDecorationTrader.DecorationId;
            result.ActionType = userDecorationTrader.ActionType;
            result.ActionRemainTime = userDecorationTrader.ActionRemainTime;
            result.Discount = userDecorationTrader.Discount;
            return result;
        }

        static IXNETEC.Business.UserDecorationTrader Map(IXNETEC.Models.DB.UserDecorationTrader userDecorationTrader)
        {
            return new IXNETEC.Business.UserDecorationTrader
            {
                UserDecorationTraderId = userDecorationTrader.UserDecorationTraderId,
                DecorationId = userDecorationTrader.DecorationId,
                ActionType = userDecorationTrader.ActionType,
                ActionRemainTime = userDecorationTrader.ActionRemainTime,
                Discount = userDecorationTrader.Discount
            };
        }

        public static IEnumerable<IXNETEC.Business.UserDecorationTrader> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserDecorationTrader>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserDecorationTraderId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserDecorationTrader userDecorationTrader)
        {
            var obj = Map(userDecorationTrader);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserDecorationTraderId, obj);

            userDecorationTrader.UserDecorationTraderId = obj.UserDecorationTraderId;
        }

        public static void Save(this IXNETEC.Business.UserDecorationTrader userDecorationTrader)
        {
            Map(userDecorationTrader).Save();
        }

        #endregion
    }
}
