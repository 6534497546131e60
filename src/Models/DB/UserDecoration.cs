/*
 * Maps user_decoration rows marking whether a decoration is owned.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_decoration")]
    public class UserDecoration : IDataAccessObject
    {
        /// <summary>
        /// The caller supplies this key since there is no AutoIncrement, so each decoration id can
        /// have at most one row.
        /// </summary>
        [Column("decoration_id"), PrimaryKey]
        public int DecorationId { get; set; }

        [Column("owned")]
        public bool Owned { get; set; }
    }
}
