/*
 * Maps user_mail rows linking a mail id to an action type, a remaining time and a watched-ads
 * flag.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;
    [Table("user_mail")]
    public class UserMail : IDataAccessObject
    {
        [Column("user_mail_id"), PrimaryKey, AutoIncrement]
        public int UserMailId { get; set; }

        /// <summary>
        /// The generated user_mail_id is the key, so mail_id may repeat across rows.
        /// </summary>
        [Column("mail_id")]
        public int MailId { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }

        [Column("ads_watched")]
        public bool AdsWatched { get; set; }
    }
}
