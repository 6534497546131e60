/*
 * Reads every row of the decoration table through the shared connection held by
 * IDataAccessObjectExtensionMethods and turns each row into a new business Decoration. GetAll is
 * the only public entry, and it hands each row to the private Map copy. Nothing is cached between
 * calls, so each GetAll call queries the table again.
 */
using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbDecoration = IXNETEC.Models.DB.Decoration;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the decoration rows of the game data into business objects (read-only).
    /// </summary>
    public static class DecorationDao
    {
        /// <summary>
        /// Copies the fields as they are, with no conversion, check or default, so a zero or null
        /// in the row reaches the business object unchanged.
        /// </summary>
        private static IXNETEC.Business.Decoration Map(DbDecoration decoration)
        {
            // A fresh object is built for each row, so editing a returned Decoration does not
            // write back to the table.
            return new IXNETEC.Business.Decoration
            {
                DecorationId = decoration.DecorationId,
                Sequence = decoration.Sequence,
                Name = decoration.Name,
                Description = decoration.Description,
                SellDialog = decoration.SellDialog,
                DecorationType = decoration.DecorationType,
                CanRemove = decoration.CanRemove,
                Default = decoration.Default,
                TraderOnly = decoration.TraderOnly,
                Image = decoration.Image,
                Prefab = decoration.Prefab,
                CurrencyType = decoration.CurrencyType,
                CurrencyAmount = decoration.CurrencyAmount,
                MinDiscount = decoration.MinDiscount,
                MaxDiscount = decoration.MaxDiscount,
                EarnCurrencyType = decoration.EarnCurrencyType,
                EarnCurrencyAmount = decoration.EarnCurrencyAmount,
                EarnCooldownTime = decoration.EarnCooldownTime,
                DecorationTraderChance = decoration.DecorationTraderChance,
                ThemeId = decoration.ThemeId,
                SkillId = decoration.SkillId,
                SkillAmount = decoration.SkillAmount,
                SkillRank = decoration.SkillRank
            };
        }

        /// <summary>
        /// Because the Select is deferred, two passes over the result give two sets of distinct
        /// Decoration objects; callers that edit them or compare by reference should copy the
        /// result into a list first.
        /// </summary>
        public static IEnumerable<IXNETEC.Business.Decoration> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbDecoration>().ToList().Select(x => Map(x));
        }
    }
}
