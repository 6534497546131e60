/*
 * Turns every row of the trader table into a business Trader for read-only use. GetAll pulls the
 * rows through the static connection into a list, then a lazy Select passes each row to the
 * private Map, which copies the row's values into a new object under the same property names.
 */
using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTrader = IXNETEC.Models.DB.Trader;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderDao
    {
        /// <summary>
        /// Expects a non-null row, since it reads its fields directly; GetAll only hands it rows
        /// from its buffered list.
        /// </summary>
        private static IXNETEC.Business.Trader Map(DbTrader trader)
        {
            // Each call builds a fresh object, so changing a returned object leaves the stored row
            // and other enumerations' objects unchanged.
            return new IXNETEC.Business.Trader
            {
                TraderId = trader.TraderId,
                Name = trader.Name,
                Description = trader.Description,
                TraderType = trader.TraderType,
                TraderGrade = trader.TraderGrade,
                TraderRank = trader.TraderRank,
                Platform = trader.Platform,
                Body = trader.Body,
                MaxLevel = trader.MaxLevel,
                GetchaChance = trader.GetchaChance,
                BaseAccuracy = trader.BaseAccuracy,
                BaseEarnCoin = trader.BaseEarnCoin,
                EarnCoinPeriod = trader.EarnCoinPeriod,
                EarnLearningPeriod = trader.EarnLearningPeriod,
                FrenzyCoinPerSecond = trader.FrenzyCoinPerSecond,
                TradeSuccessRewardChance = trader.TradeSuccessRewardChance,
                TradeSuccessRewardCurrencyType = trader.TradeSuccessRewardCurrencyType,
                TradeSuccessRewardCurrencyAmount = trader.TradeSuccessRewardCurrencyAmount,
                TradeSuccessLearningMultiplier = trader.TradeSuccessLearningMultiplier,
                TradeFailLearningMultiplier = trader.TradeFailLearningMultiplier,
                TradeFailDisablePeriod = trader.TradeFailDisablePeriod,
                MovementSpeed = trader.MovementSpeed,
                Teleport = trader.Teleport,
                RecommendGem = trader.RecommendGem,
                RecommendDialog = trader.RecommendDialog
            };
        }

        /// <summary>
        /// No filtering or ordering is applied here; an empty table gives an empty sequence.
        /// </summary>
        public static IEnumerable<IXNETEC.Business.Trader> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTrader>().ToList().Select(x => Map(x));
        }
    }
}
