/*
 * Maps user_investment_record rows that keep a sell count for each investment type string.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    [Table("user_investment_record")]
    public class UserInvestmentRecord : IDataAccessObject
    {
        [Column("user_investment_record_id"), PrimaryKey, AutoIncrement]
        public int UserInvestmentRecordId { get; set; }

        /// <summary>
        /// There is no uniqueness or index on this column, so two rows can share a type and lookups
        /// scan the table.
        /// </summary>
        [Column("investment_type")]
        public string InvestmentType { get; set; }

        [Column("sell_count")]
        public int SellCount { get; set; }

    }
}
