namespace IXNETEC.Models.DB
{
    using Melsatra.Data;
    using SQLite4Unity3d;

    /// <summary>
    /// Saved tutorial step, its prerequisite step and its current action.
    /// </summary>
    [Table("user_tutorial")]
    public class UserTutorial : IDataAccessObject
    {
        /// <summary>
        /// Key is assigned by SQLite on insert.
        /// </summary>
        [Column("user_tutorial_id"), AutoIncrement, PrimaryKey]
        public int UserTutorialId { get; set; }

        [Column("tutorial_name")]
        public string TutorialName { get; set; }

        [Column("require_tutorial_name")]
        public string RequireTutorialName { get; set; }

        [Column("action_type")]
        public string ActionType { get; set; }
    }
}
