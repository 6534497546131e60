using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_decoration_type rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserDecorationTypeDao
    {
        /// <summary>
        /// Keyed by UserDecorationTypeId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserDecorationType> _dbObjectDictionary = new Dictionary<int, UserDecorationType>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserDecorationType Map(IXNETEC.Business.UserDecorationType userDecorationType)
        {
            var result = _dbObjectDictionary.ContainsKey(userDecorationType.UserDecorationTypeId) ? _dbObjectDictionary[userDecorationType.UserDecorationTypeId] : new UserDecorationType();
            result.UserDecorationTypeId = userDecorationType.UserDecorationTypeId;
            result.DecorationId = userDecorationType.DecorationId;
            result.DecorationType = userDecorationType.DecorationType;
            result.Show = userDecorationType.Show;
            result.EarnCurrencyRemainTime = userDecorationType.EarnCurrencyRemainTime;
            return result;
        }

        static IXNETEC.Business.UserDecorationType Map(IXNETEC.Models.DB.UserDecorationType userDecorationType)
        {
            return new IXNETEC.Business.UserDecorationType
            {
                UserDecorationTypeId = userDecorationType.UserDecorationTypeId,
                DecorationId = userDecorationType.DecorationId,
                DecorationType = userDecorationType.DecorationType,
                Show = userDecorationType.Show,
                EarnCurrencyRemainTime = userDecorationType.EarnCurrencyRemainTime
            };
        }

        public static IEnumerable<IXNETEC.Business.UserDecorationType> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserDecorationType>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserDecorationTypeId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserDecorationType userDecorationType)
        {
            var obj = Map(userDecorationType);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserDecorationTypeId, obj);

            userDecorationType.UserDecorationTypeId = obj.UserDecorationTypeId;
        }

        public static void Save(this IXNETEC.Business.UserDecorationType userDecorationType)
        {
            Map(userDecorationType).Save();
        }

        #endregion
    }
}
