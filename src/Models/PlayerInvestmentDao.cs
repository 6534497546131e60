/*
 * Loads every player investment row through the static connection on
 * IDataAccessObjectExtensionMethods and turns each row into a business PlayerInvestment by copying
 * its fields one to one. GetAll is the only public entry, and the private Map is its per-row step.
 */
using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbPlayerInvestment = IXNETEC.Models.DB.PlayerInvestment;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the player_investment rows of the game data into business objects (read-only).
    /// </summary>
    public static class PlayerInvestmentDao
    {
        /// <summary>
        /// Takes a row from GetAll's buffered list and reads its fields directly, so it expects a
        /// non-null row.
        /// </summary>
        private static IXNETEC.Business.PlayerInvestment Map(DbPlayerInvestment playerInvestment)
        {
            // A new object is built on each call, so edits to it never reach the row or the
            // database.
            return new IXNETEC.Business.PlayerInvestment
            {
                PlayerInvestmentId = playerInvestment.PlayerInvestmentId,
                InvestmentName = playerInvestment.InvestmentName,
                InvestmentDescription = playerInvestment.InvestmentDescription,
                Icon = playerInvestment.Icon,
                InvestmentType = playerInvestment.InvestmentType,
                UnlockCurrencyType = playerInvestment.UnlockCurrencyType,
                UnlockCurrencyAmount = playerInvestment.UnlockCurrencyAmount,
                MaxPrice = playerInvestment.MaxPrice,
                MinPrice = playerInvestment.MinPrice,
                AccuracyPrice = playerInvestment.AccuracyPrice,
                ChangePriceUnit = playerInvestment.ChangePriceUnit,
                Lot = playerInvestment.Lot,
                MaxLot = playerInvestment.MaxLot,
                MaxCoinPortion = playerInvestment.MaxCoinPortion,
                InvestmentRefreshTime = playerInvestment.InvestmentRefreshTime
            };
        }

        /// <summary>
        /// An empty table gives an empty sequence, never null.
        /// </summary>
        public static IEnumerable<IXNETEC.Business.PlayerInvestment> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbPlayerInvestment>().ToList().Select(x => Map(x));
        }
    }
}
