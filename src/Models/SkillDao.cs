using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbSkill = IXNETEC.Models.DB.Skill;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the skill rows of the game data into business objects (read-only).
    /// </summary>
    public static class SkillDao
    {
        private static IXNETEC.Business.Skill Map(DbSkill skill)
        {
            return new IXNETEC.Business.Skill
            {
                SkillId = skill.SkillId,
                Name = skill.Name,
                Description = skill.Description,
                RequireSkillId = skill.RequireSkillId,
                RequireSkillLevel = skill.RequireSkillLevel,
                RequireCompetitionId = skill.RequireCompetitionId,
                SkillType = skill.SkillType,
                Icon = skill.Icon
            };
        }

        public static IEnumerable<IXNETEC.Business.Skill> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbSkill>().ToList().Select(x => Map(x));
        }
    }
}
