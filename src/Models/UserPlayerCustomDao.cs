using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_player_custom rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserPlayerCustomDao
    {
        /// <summary>
        /// Keyed by PlayerCustomId, which is not AutoIncrement: the business object carries it.
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserPlayerCustom> _dbObjectDictionary = new Dictionary<int, UserPlayerCustom>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserPlayerCustom Map(IXNETEC.Business.UserPlayerCustom userPlayerCustom)
        {
            var result = _dbObjectDictionary.ContainsKey(userPlayerCustom.PlayerCustomId) ? _dbObjectDictionary[userPlayerCustom.PlayerCustomId] : new UserPlayerCustom();
            result.PlayerCustomId = userPlayerCustom.PlayerCustomId;
            result.Owned = userPlayerCustom.Owned;
            result.Wear = userPlayerCustom.Wear;
            return result;
        }

        static IXNETEC.Business.UserPlayerCustom Map(IXNETEC.Models.DB.UserPlayerCustom userPlayerCustom)
        {
            return new IXNETEC.Business.UserPlayerCustom
            {
                PlayerCustomId = userPlayerCustom.PlayerCustomId,
                Owned = userPlayerCustom.Owned,
                Wear = userPlayerCustom.Wear
            };
        }

        public static IEnumerable<IXNETEC.Business.UserPlayerCustom> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserPlayerCustom>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.PlayerCustomId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row with the PlayerCustomId the business object carries.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserPlayerCustom userPlayerCustom)
        {
            var obj = Map(userPlayerCustom);
            obj.Create();
            _dbObjectDictionary.Add(obj.PlayerCustomId, obj);
        }

        public static void Save(this IXNETEC.Business.UserPlayerCustom userPlayerCustom)
        {
            Map(userPlayerCustom).Save();
        }

        #endregion
    }
}
