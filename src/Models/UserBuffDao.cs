using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_buff rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserBuffDao
    {
        /// <summary>
        /// Keyed by UserBuffId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserBuff> _dbObjectDictionary = new Dictionary<int, UserBuff>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserBuff Map(IXNETEC.Business.UserBuff userBuff)
        {
            var result = _dbObjectDictionary.ContainsKey(userBuff.UserBuffId) ? _dbObjectDictionary[userBuff.UserBuffId] : new UserBuff();
            result.UserBuffId = userBuff.UserBuffId;
            result.Amount = userBuff.Amount;
            result.BuffType = userBuff.BuffType;
            result.RemainTime = userBuff.RemainTime;
            return result;
        }

        static IXNETEC.Business.UserBuff Map(IXNETEC.Models.DB.UserBuff userBuff)
        {
            return new IXNETEC.Business.UserBuff
            {
                UserBuffId = userBuff.UserBuffId,
                Amount = userBuff.Amount,
                BuffType = userBuff.BuffType,
                RemainTime = userBuff.RemainTime
            };
        }

        public static IEnumerable<IXNETEC.Business.UserBuff> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserBuff>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserBuffId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserBuff userBuff)
        {
            var obj = Map(userBuff);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserBuffId, obj);

            userBuff.UserBuffId = obj.UserBuffId;
        }

        public static void Save(this IXNETEC.Business.UserBuff userBuff)
        {
            Map(userBuff).Save();
        }

        #endregion
    }
}
