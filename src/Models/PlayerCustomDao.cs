using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbPlayerCustom = IXNETEC.Models.DB.PlayerCustom;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the player_custom rows of the game data into business objects (read-only).
    /// </summary>
    public static class PlayerCustomDao
    {
        private static IXNETEC.Business.PlayerCustom Map(DbPlayerCustom playerCustom)
        {
            return new IXNETEC.Business.PlayerCustom
            {
                PlayerCustomId = playerCustom.PlayerCustomId,
                Sequence = playerCustom.Sequence,
                ItemName = playerCustom.ItemName,
                Gender = playerCustom.Gender,
                Type = playerCustom.Type,
                SkillId = playerCustom.SkillId,
                SkillAmount = playerCustom.SkillAmount,
                SkillRank = playerCustom.SkillRank,
                UnlockType = playerCustom.UnlockType,
                UnlockValue = playerCustom.UnlockValue,
                ImageName = playerCustom.ImageName
            };
        }

        public static IEnumerable<IXNETEC.Business.PlayerCustom> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbPlayerCustom>().ToList().Select(x => Map(x));
        }
    }
}
