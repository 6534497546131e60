/*
 * Maps user_decoration_type rows, each pairing a decoration id with a type string, a show flag and
 * a remaining-time counter.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;


    [Table("user_decoration_type")]
    public class UserDecorationType : IDataAccessObject
    {
        [Column("user_decoration_type_id"), PrimaryKey, AutoIncrement]
        public int UserDecorationTypeId { get; set; }

        /// <summary>
        /// Neither this column nor decoration_type is unique, so duplicate decoration-and-type
        /// pairs are accepted.
        /// </summary>
        [Column("decoration_id")]
        public int DecorationId { get; set; }

        [Column("decoration_type")]
        public string DecorationType { get; set; }

        /// <summary>
        /// Stored as integer 0 or 1, since SQLite lacks a boolean type.
        /// </summary>
        [Column("show")]
        public bool Show { get; set; }

        [Column("earn_currency_remain_time")]
        public int EarnCurrencyRemainTime { get; set; }

    }
}
