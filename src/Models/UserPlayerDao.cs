using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    /// <summary>
    /// Maps business objects to user_player rows. One row object is cached per key, so a
    /// save reuses the row that GetAll or Create made (the unit of work holds row objects until
    /// commit).
    /// </summary>
    public static class UserPlayerDao
    {
        /// <summary>
        /// Keyed by UserPlayerId, which SQLite assigns on Create (AutoIncrement).
        /// GetAll replaces the cache; Create adds to it.
        /// </summary>
        private static Dictionary<int, UserPlayer> _dbObjectDictionary = new Dictionary<int, UserPlayer>();

        #region Map

        /// <summary>
        /// A known key reuses its cached row and overwrites its fields; an unknown key gets a new
        /// row that is cached only by Create.
        /// </summary>
        static UserPlayer Map(IXNETEC.Business.UserPlayer userPlayer)
        {
            var result = _dbObjectDictionary.ContainsKey(userPlayer.UserPlayerId) ? _dbObjectDictionary[userPlayer.UserPlayerId] : new UserPlayer();
            result.UserPlayerId = userPlayer.UserPlayerId;
            result.PlayerCharacterId = userPlayer.PlayerCharacterId;
            result.ActionType = userPlayer.ActionType;
            result.ActionRemainTime = userPlayer.ActionRemainTime;
            return result;
        }

        static IXNETEC.Business.UserPlayer Map(IXNETEC.Models.DB.UserPlayer userPlayer)
        {
            return new IXNETEC.Business.UserPlayer
            {
                UserPlayerId = userPlayer.UserPlayerId,
                PlayerCharacterId = userPlayer.PlayerCharacterId,
                ActionType = userPlayer.ActionType,
                ActionRemainTime = userPlayer.ActionRemainTime
            };
        }

        public static IEnumerable<IXNETEC.Business.UserPlayer> GetAll()
        {
            var rows = IDataAccessObjectExtensionMethods.Connection.Table<UserPlayer>().ToList();
            _dbObjectDictionary = rows.ToDictionary(x => x.UserPlayerId);

            // Mapping is lazy, so each enumeration of the result builds new business objects.
            return rows.Select(x => Map(x));
        }

        /// <summary>
        /// Inserts the row and copies the id SQLite gave it back to the business object, so later
        /// saves find the cached row.
        /// </summary>
        public static void Create(this IXNETEC.Business.UserPlayer userPlayer)
        {
            var obj = Map(userPlayer);
            obj.Create();
            _dbObjectDictionary.Add(obj.UserPlayerId, obj);

            userPlayer.UserPlayerId = obj.UserPlayerId;
        }

        public static void Save(this IXNETEC.Business.UserPlayer userPlayer)
        {
            Map(userPlayer).Save();
        }

        #endregion
    }
}
