/*
 * Reads the general_config table through the shared Melsatra.Data connection and turns each row
 * into a business GeneralConfig. That object carries the game-wide settings: the trader spot
 * limit, tap event values, cooldowns and periods, the offline vault cap multiplier, bail
 * multipliers and police rewards. GetAll queries the whole table on every call and passes each row
 * to Map. No state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbGeneralConfig = IXNETEC.Models.DB.GeneralConfig;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the general_config rows of the game data into business objects (read-only).
    /// </summary>
    public static class GeneralConfigDao
    {
        /// <summary>
        /// Map is a plain field-for-field copy: no value is converted, checked or defaulted, so a
        /// zero or null in the row reaches the business object unchanged.
        /// </summary>
        private static IXNETEC.Business.GeneralConfig Map(DbGeneralConfig generalConfig)
        {
            // The names match on both sides one for one. A property left out of this initializer
            // keeps its default value on the business object.
            return new IXNETEC.Business.GeneralConfig
            {
                GeneralConfigId = generalConfig.GeneralConfigId,
                MaxTraderSpot = generalConfig.MaxTraderSpot,
                GetchaGemAmount = generalConfig.GetchaGemAmount,
                CoinGetchaDuplicateLearning = generalConfig.CoinGetchaDuplicateLearning,
                GemGetchaDuplicateLearning = generalConfig.GemGetchaDuplicateLearning,
                TapEventDuration = generalConfig.TapEventDuration,
                TapEventRewardGemAmount = generalConfig.TapEventRewardGemAmount,
                TapEventLearningMultiplier = generalConfig.TapEventLearningMultiplier,
                LearningTapCountMin = generalConfig.LearningTapCountMin,
                LearningTapCountMax = generalConfig.LearningTapCountMax,
                MailCooldownTime = generalConfig.MailCooldownTime,
                DecorationTraderPeriod = generalConfig.DecorationTraderPeriod,
                DecorationTraderCooldownTime = generalConfig.DecorationTraderCooldownTime,
                RecommendTraderPeriod = generalConfig.RecommendTraderPeriod,
                RecommendTraderCooldownTime = generalConfig.RecommendTraderCooldownTime,
                OfflineVaultCapMultiplier = generalConfig.OfflineVaultCapMultiplier,
                NewsCooldownTime = generalConfig.NewsCooldownTime,
                AdsGemCooldownTime = generalConfig.AdsGemCooldownTime,
                PlayerDisablePeriod = generalConfig.PlayerDisablePeriod,
                DistinctTraderCount = generalConfig.DistinctTraderCount,
                BailNormalRequireGemMultiplier = generalConfig.BailNormalRequireGemMultiplier,
                BailPremiumRequireGemMultiplier = generalConfig.BailPremiumRequireGemMultiplier,
                PoliceSuccessNormalRewardGem = generalConfig.PoliceSuccessNormalRewardGem,
                PoliceSuccessPremiumRewardGem = generalConfig.PoliceSuccessPremiumRewardGem,
                PoliceSuccessCount = generalConfig.PoliceSuccessCount
            };
        }

        /// <summary>
        /// The result may hold any number of rows, including none. Callers that need one config
        /// must pick it themselves, and that choice decides what an empty table does: First throws,
        /// while FirstOrDefault yields null.
        /// </summary>
        public static IEnumerable<IXNETEC.Business.GeneralConfig> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbGeneralConfig>().ToList().Select(x => Map(x));
        }
    }
}
