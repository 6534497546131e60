using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbSkillUpgrade = IXNETEC.Models.DB.SkillUpgrade;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the skill_upgrade rows of the game data into business objects (read-only).
    /// </summary>
    public static class SkillUpgradeDao
    {
        private static IXNETEC.Business.SkillUpgrade Map(DbSkillUpgrade skillUpgrade)
        {
            return new IXNETEC.Business.SkillUpgrade
            {
                SkillUpgradeId = skillUpgrade.SkillUpgradeId,
                SkillId = skillUpgrade.SkillId,
                Level = skillUpgrade.Level,
                CurrencyType = skillUpgrade.CurrencyType,
                CurrencyCost = skillUpgrade.CurrencyCost,
                Amount = skillUpgrade.Amount,
                Duration = skillUpgrade.Duration,
                CooldownTime = skillUpgrade.CooldownTime
            };
        }

        public static IEnumerable<IXNETEC.Business.SkillUpgrade> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbSkillUpgrade>().ToList().Select(x => Map(x));
        }
    }
}
