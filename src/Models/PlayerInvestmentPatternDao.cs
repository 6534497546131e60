using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbPlayerInvestmentPattern = IXNETEC.Models.DB.PlayerInvestmentPattern;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the player_investment_pattern rows of the game data into business objects (read-only).
    /// </summary>
    public static class PlayerInvestmentPatternDao
    {
        private static IXNETEC.Business.PlayerInvestmentPattern Map(DbPlayerInvestmentPattern playerInvestmentPattern)
        {
            return new IXNETEC.Business.PlayerInvestmentPattern
            {
                PlayerInvestmentPatternId = playerInvestmentPattern.PlayerInvestmentPatternId,
                InvestmentId = playerInvestmentPattern.InvestmentId,
                Pattern = playerInvestmentPattern.Pattern,
                Accuracy = playerInvestmentPattern.Accuracy,
                ChangePriceBound = playerInvestmentPattern.ChangePriceBound,
                Count = playerInvestmentPattern.Count
            };
        }

        public static IEnumerable<IXNETEC.Business.PlayerInvestmentPattern> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbPlayerInvestmentPattern>().ToList().Select(x => Map(x));
        }
    }
}
