using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbTraderDialog = IXNETEC.Models.DB.TraderDialog;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the trader_dialog rows of the game data into business objects (read-only).
    /// </summary>
    public static class TraderDialogDao
    {
        private static IXNETEC.Business.TraderDialog Map(DbTraderDialog traderDialog)
        {
            return new IXNETEC.Business.TraderDialog
            {
                TraderDialogId = traderDialog.TraderDialogId,
                TraderId = traderDialog.TraderId,
                TraderDialogType = traderDialog.TraderDialogType,
                Dialog = traderDialog.Dialog
            };
        }

        public static IEnumerable<IXNETEC.Business.TraderDialog> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbTraderDialog>().ToList().Select(x => Map(x));
        }
    }
}
