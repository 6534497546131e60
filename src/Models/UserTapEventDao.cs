using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_tap_event rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserTapEventDao
    {
        /// <summary>
        /// Keyed by UserTapEventId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserTapEvent> _dbObjectDictionary = new Dictionary<int, UserTapEvent>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserTapEvent Map(IXNETEC.Business.UserTapEvent userTapEvent)
        {
            var result = _dbObjectDictionary.ContainsKey(userTapEvent.UserTapEventId) ? _dbObjectDictionary[userTapEvent.UserTapEventId] : new UserTapEvent();
            result.UserTapEventId = userTapEvent.UserTapEventId;
            result.Sequence = userTapEvent.Sequence;
            result.Amount = userTapEvent.Amount;
            result.RequireAmount = userTapEvent.RequireAmount;
            result.ActionType = userTapEvent.ActionType;
            result.ActionRemainTime = userTapEvent.ActionRemainTime;
            result.NeedReset = userTapEvent.NeedReset;
            return result;
        }

        static IXNETEC.Business.UserTapEvent Map(IXNETEC.Models.DB.UserTapEvent userTapEvent)
        {
            return new IXNETEC.Business.UserTapEvent
            {
                UserTapEventId = userTapEvent.UserTapEventId,
                Sequence = userTapEvent.Sequence,
                Amount = userTapEvent.Amount,
                RequireAmount = userTapEvent.RequireAmount,
                ActionType = userTapEvent.ActionType,
                ActionRemainTime = userTapEvent.ActionRemainTime,
                NeedReset = userTapEvent.NeedReset
            };
        }

        public static IEnumerable<IXNETEC.Business.UserTapEvent> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserTapEvent>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserTapEventId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserTapEvent userTapEvent)
        {
            var obj = Map(userTapEvent);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserTapEventId, obj);

            userTapEvent.UserTapEventId = obj.UserTapEventId;
        }

        public static void Save(this IXNETEC.Business.UserTapEvent userTapEvent)
        {
            Map(userTapEvent).Save();
        }

        #endregion
    }
}
