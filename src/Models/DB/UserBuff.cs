/*
 * Maps user_buff rows, each holding a buff type, a float amount and an integer remaining time.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_buff")]
    public class UserBuff : IDataAccessObject
    {

        [Column("user_buff_id"), AutoIncrement, PrimaryKey]
		public int UserBuffId { get; set; }

        [Column("amount")]
		public float Amount { get; set; }

        /// <summary>
        /// buff_type is not unique, so stacked rows of one type can coexist.
        /// </summary>
        [Column("buff_type")]
        public string BuffType { get; set; }

        [Column("remain_time")]
        public int RemainTime { get; set; }
    }
}
