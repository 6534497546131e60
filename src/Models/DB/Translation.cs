/*
 * Maps translation rows keyed by their English text.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("translation")]
    public class Translation : IDataAccessObject
    {
        /// <summary>
        /// The English string is the key and has no AutoIncrement. Inserting an existing En fails
        /// unless the row is replaced.
        /// </summary>
        [Column("en"), PrimaryKey]
        public string En { get; set; }

        [Column("zhtw")]
        public string Zhtw { get; set; }

        [Column("zhcn")]
        public string Zhcn { get; set; }
    }
}
