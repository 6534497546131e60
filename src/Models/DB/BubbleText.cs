/*
 * Row type for the bubble_text table, with column names set by the Column attributes. BubbleTextId
 * is the auto-incremented primary key.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace IXNETEC.Models.DB
{
    [Table("bubble_text")]
    public class BubbleText : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("bubble_text_id")]
        public int BubbleTextId { get; set; }
      
        [Column("bubble_text_type")]
        public string BubbleTextType { get; set; }

        [Column("bubble_character_type")]
        public string BubbleCharacterType { get; set; }

        [Column("trader_id")]
        public int TraderId { get; set; }

        [Column("text")]
        public string Text { get; set; }
    }
}
