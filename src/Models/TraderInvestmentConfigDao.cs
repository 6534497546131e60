/*
 * Reads the trader investment configuration rows through the static connection and hands them out
 * as business TraderInvestmentConfig objects. The private Map fills each object field by field
 * from its row as GetAll's result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderInvestmentConfig = IXNETEC.Models.DB.TraderInvestmentConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_investment_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderInvestmentConfigDao
    {
        /// <summary>
        /// Reads its argument's fields directly, so a null row would throw; GetAll only passes rows
        /// from its buffered list.
        /// </summary>
        private static IXNETEC.Business.TraderInvestmentConfig Map(DbTraderInvestmentConfig traderInvestmentConfig)
        {
            // Accuracy, multiplier and portion values are copied unchanged, with no bounds checks
            // between MinPortion and MaxPortion.
            return new IXNETEC.Business.TraderInvestmentConfig
            {
                TraderInvestmentConfigId = traderInvestmentConfig.TraderInvestmentConfigId,
                InvestmentType = traderInvestmentConfig.InvestmentType,
                CurrencyType = traderInvestmentConfig.CurrencyType,
                TraderRank = traderInvestmentConfig.TraderRank,
                BuyAccuracy = traderInvestmentConfig.BuyAccuracy,
                SellAccuracy = traderInvestmentConfig.SellAccuracy,
                BuyChangePriceUnitMultiplier = traderInvestmentConfig.BuyChangePriceUnitMultiplier,
                SellChangePriceUnitMultiplier = traderInvestmentConfig.SellChangePriceUnitMultiplier,
                InvestmentDuration = traderInvestmentConfig.InvestmentDuration,
                MinPortion = traderInvestmentConfig.MinPortion,
                MaxPortion = traderInvestmentConfig.MaxPortion,
                RecoverGem = traderInvestmentConfig.RecoverGem
            };
        }

        /// <summary>
        /// Later table changes do not show in a sequence already returned, since it maps the list
        /// read at call time.
        /// </summary>
        public static IEnumerable<IXNETEC.Business.TraderInvestmentConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderInvestmentConfig>().ToList().Select(x => Map(x));
        }
    }
}
