/*
 * Plain data with settable properties and no checks; each min and max pair is kept as two separate
 * fields, and nothing ties their order.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// Police visit tuning for a trader count (config row).
    /// </summary>
    public class PoliceConfig
    {
        public int PoliceConfigId { get; set; }
        /// <summary>
        /// Names the trader count that this row's values apply to, so there can be several rows,
        /// unlike the single GeneralConfig row.
        /// </summary>
        public int TraderCount { get; set; }
        public int PoliceStandbyCount { get; set; }
        public int PoliceActiveMinCount { get; set; }
        public int PoliceActiveMaxCount { get; set; }
        public int PoliceLeaveMinCount { get; set; }
        public int PoliceLeaveMaxCount { get; set; }
        public float BriberyMinCoinPortion { get; set; }
        public float BriberyMaxCoinPortion { get; set; }
        public float BriberyMinSuccessChance { get; set; }
        public float BriberyMaxSuccessChance { get; set; }
        public int JailTime { get; set; }
        public int FailBriberyJailTime { get; set; }
    }
}
