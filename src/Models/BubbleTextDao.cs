/*
 * Reads the whole bubble_text table and maps each row to a business BubbleText with the same five
 * fields.
 */
using System.Linq;
using Melsatra;
using Melsatra.Data;
using SQLite4Unity3d;
using IXNETEC.Business;
using DbBubbleText = IXNETEC.Models.DB.BubbleText;

namespace IXNETEC.Models
{
    public static class BubbleTextDao
    {
        private static IXNETEC.Business.BubbleText Map(DbBubbleText bubbleText)
        {
            return new IXNETEC.Business.BubbleText
            {
                BubbleTextId = bubbleText.BubbleTextId,
                BubbleTextType = bubbleText.BubbleTextType,
                BubbleCharacterType = bubbleText.BubbleCharacterType,
                TraderId = bubbleText.TraderId,
                Text = bubbleText.Text
            };
        }

        public static System.Collections.Generic.IEnumerable<IXNETEC.Business.BubbleText> GetAll()
        {
            // The table is read at call time. Mapping happens lazily on each enumeration and
            // creates new objects every time.
            return IDataAccessObjectExtensionMethods.Connection.Table<DbBubbleText>().ToList().Select(x => Map(x));
        }
    }
}
