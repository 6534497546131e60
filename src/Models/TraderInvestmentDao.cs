using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderInvestment = IXNETEC.Models.DB.TraderInvestment;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_investment rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderInvestmentDao
    {
        private static IXNETEC.Business.TraderInvestment Map(DbTraderInvestment traderInvestment)
        {
            return new IXNETEC.Business.TraderInvestment
            {
                TraderInvestmentId = traderInvestment.TraderInvestmentId,
                InvestmentName = traderInvestment.InvestmentName,
                Icon = traderInvestment.Icon,
                InvestmentType = traderInvestment.InvestmentType,
                CurrencyType = traderInvestment.CurrencyType,
                MaxPrice = traderInvestment.MaxPrice,
                MinPrice = traderInvestment.MinPrice,
                ChangePriceUnit = traderInvestment.ChangePriceUnit,
                Lot = traderInvestment.Lot,
                MaxTotalPrice = traderInvestment.MaxTotalPrice,
                MaxTotalPriceReducePortion = traderInvestment.MaxTotalPriceReducePortion,
                InvestmentRecommendTime = traderInvestment.InvestmentRecommendTime
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderInvestment> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderInvestment>().ToList().Select(x => Map(x));
        }
    }
}
