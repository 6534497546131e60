/*
 * Maps user_store_product_bundle rows linking a store product id to a remaining time and a
 * purchased flag.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    [Table("user_store_product_bundle")]
    public class UserStoreProductBundle : IDataAccessObject
    {
        [Column("user_store_product_bundle_id"), AutoIncrement, PrimaryKey]
        public int UserStoreProductBundleId { get; set; }

        /// <summary>
        /// Not unique, so one product id may have several bundle rows.
        /// </summary>
        [Column("store_product_id")]
        public int StoreProductId { get; set; }

        [Column("remain_time")]
        public int RemainTime { get; set; }

        /// <summary>
        /// Stored as integer 0 or 1.
        /// </summary>
        [Column("purchased")]
        public bool Purchased { get; set; }
    }
}
