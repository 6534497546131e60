/*
 * Maps user_player_custom rows, keyed by a custom id, with owned and wear columns.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_player_custom")]
    public class UserPlayerCustom : IDataAccessObject
    {

        /// <summary>
        /// Supplied by the caller, not generated, so each custom id can have at most one row.
        /// </summary>
        [Column("player_custom_id"), PrimaryKey]
        public int PlayerCustomId { get; set; }

        /// <summary>
        /// An int rather than a bool like wear, so values other than 0 and 1 can be stored.
        /// </summary>
        [Column("owned")]
        public int Owned { get; set; }

        [Column("wear")]
        public bool Wear { get; set; }

    }
}
