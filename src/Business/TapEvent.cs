/*
 * Holds one tap event step as a plain config row with no logic; nothing here orders the steps by
 * Sequence or checks any value.
 */
namespace IXNETEC.Business
{
    /// <summary>
    /// One step of the tap event (config row).
    /// </summary>
    public class TapEvent
    {
        public int TapEventId { get; set; }
        public int Sequence { get; set; }
        public int CoinTapMultiplier { get; set; }
        public int TraderEarnCoinMultiplier { get; set; }
        /// <summary>
        /// Portions and multipliers come as three numbered float pairs, so code must read them
        /// field by field.
        /// </summary>
        public float CooldownPortion1 { get; set; }
        public float CooldownMultiplier1 { get; set; }
        public float CooldownPortion2 { get; set; }
        public float CooldownMultiplier2 { get; set; }
        public float CooldownPortion3 { get; set; }
        public float CooldownMultiplier3 { get; set; }
        public int CoolDownTime { get; set; }
    }
}
