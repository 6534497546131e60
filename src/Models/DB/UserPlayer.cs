/*
 * Maps user_player rows pairing a player character id with an action type and its remaining time.
 */
namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    [Table("user_player")]
    public class UserPlayer : IDataAccessObject
    {
        [Column("user_player_id"), PrimaryKey, AutoIncrement]
        public int UserPlayerId { get; set; }

        /// <summary>
        /// Not unique, so one character id may have several rows.
        /// </summary>
        [Column("player_character_id")]
        public int PlayerCharacterId { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }

        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }
    }
}
