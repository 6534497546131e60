using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_police rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserPoliceDao
    {
        /// <summary>
        /// Keyed by UserPoliceId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserPolice> _dbObjectDictionary = new Dictionary<int, UserPolice>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserPolice Map(IXNETEC.Business.UserPolice userPolice)
        {
            var result = _dbObjectDictionary.ContainsKey(userPolice.UserPoliceId) ? _dbObjectDictionary[userPolice.UserPoliceId] : new UserPolice();
            result.UserPoliceId = userPolice.UserPoliceId;
            result.EarnCount = userPolice.EarnCount;
            result.RejectCount = userPolice.RejectCount;
            result.RequireActiveCount = userPolice.RequireActiveCount;
            result.RequireLeaveCount = userPolice.RequireLeaveCount;
            result.TraderId = userPolice.TraderId;
            result.PoliceIntroText = userPolice.PoliceIntroText;
            result.TraderAccuseText = userPolice.TraderAccuseText;
            result.Accuracy = userPolice.Accuracy;
            result.AccusePeriod = userPolice.AccusePeriod;
            result.BribeCoin = userPolice.BribeCoin;
            result.ActionType = userPolice.ActionType;
            result.ActionRemainTime = userPolice.ActionRemainTime;
            result.AdsWatched = userPolice.AdsWatched;
            return result;
        }

        static IXNETEC.Business.UserPolice Map(IXNETEC.Models.DB.UserPolice userPolice)
        {
            return new IXNETEC.Business.UserPolice
            {
                UserPoliceId = userPolice.UserPoliceId,
                EarnCount = userPolice.EarnCount,
                RejectCount = userPolice.RejectCount,
                RequireActiveCount = userPolice.RequireActiveCount,
                RequireLeaveCount = userPolice.RequireLeaveCount,
                TraderId = userPolice.TraderId,
                PoliceIntroText = userPolice.PoliceIntroText,
                TraderAccuseText = userPolice.TraderAccuseText,
                Accuracy = userPolice.Accuracy,
                AccusePeriod = userPolice.AccusePeriod,
                BribeCoin = userPolice.BribeCoin,
                ActionType = userPolice.ActionType,
                ActionRemainTime = userPolice.ActionRemainTime,
                AdsWatched = userPolice.AdsWatched
            };
        }

        public static IEnumerable<IXNETEC.Business.UserPolice> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserPolice>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserPoliceId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserPolice userPolice)
        {
            var obj = Map(userPolice);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserPoliceId, obj);

            userPolice.UserPoliceId = obj.UserPoliceId;
        }

        public static void Save(this IXNETEC.Business.UserPolice userPolice)
        {
            Map(userPolice).Save();
        }

        #endregion
    }
}
