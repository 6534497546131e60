using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_decoration rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserDecorationDao
    {
        /// <summary>
        /// Keyed by DecorationId, which is not AutoIncrement: the business object carries it.
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserDecoration> _dbObjectDictionary = new Dictionary<int, UserDecoration>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserDecoration Map(IXNETEC.Business.UserDecoration userDecoration)
        {
            var result = _dbObjectDictionary.ContainsKey(userDecoration.DecorationId) ? _dbObjectDictionary[userDecoration.DecorationId] : new UserDecoration();
            result.DecorationId = userDecoration.DecorationId;
            result.Owned = userDecoration.Owned;
            return result;
        }

        static IXNETEC.Business.UserDecoration Map(IXNETEC.Models.DB.UserDecoration userDecoration)
        {
            return new IXNETEC.Business.UserDecoration
            {
                DecorationId = userDecoration.DecorationId,
                Owned = userDecoration.Owned
            };
        }

        public static IEnumerable<IXNETEC.Business.UserDecoration> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserDecoration>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.DecorationId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row with the DecorationId the business object carries.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserDecoration userDecoration)
        {
            var obj = Map(userDecoration);
            obj.Create();
            _dbObjectDictionary.Add(obj.DecorationId, obj);
        }

        public static void Save(this IXNETEC.Business.UserDecoration userDecoration)
        {
            Map(userDecoration).Save();
        }

        #endregion
    }
}
