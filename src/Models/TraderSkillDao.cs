using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderSkill = IXNETEC.Models.DB.TraderSkill;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_skill rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderSkillDao
    {
        private static IXNETEC.Business.TraderSkill Map(DbTraderSkill traderSkill)
        {
            return new IXNETEC.Business.TraderSkill
            {
                TraderSkillId = traderSkill.TraderSkillId,
                TraderId = traderSkill.TraderId,
                SkillId = traderSkill.SkillId,
                SkillName = traderSkill.SkillName,
                SkillUnlockLevel = traderSkill.SkillUnlockLevel,
                Amount = traderSkill.Amount
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderSkill> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderSkill>().ToList().Select(x => Map(x));
        }
    }
}
