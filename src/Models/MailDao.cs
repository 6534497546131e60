using System.Collections.Generic;
using System.Linq;

using Melsatra.Data;

using DbMail = IXNETEC.Models.DB.Mail;

namespace IXNETEC.Models
{
    /// <summary>
    /// Reads the mail rows of the game data into business objects (read-only).
    /// </summary>
    public static class MailDao
    {
        private static IXNETEC.Business.Mail Map(DbMail mail)
        {
            return new IXNETEC.Business.Mail
            {
                MailId = mail.MailId,
                Description = mail.Description,
                MailType = mail.MailType,
                WatchAds = mail.WatchAds,
                Amount = mail.Amount,
                Duration = mail.Duration,
                Chance = mail.Chance
            };
        }

        public static IEnumerable<IXNETEC.Business.Mail> GetAll()
        {
            // All rows are read at once; the mapping is lazy and runs again on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbMail>().ToList().Select(x => Map(x));
        }
    }
}
