namespace IXNETEC.Business
{
    /// <summary>
    /// A line an NPC says (config row).
    /// </summary>
    public class NpcText
    {
        public int NpcTextId { get; set; }
        public int TraderId { get; set; }
        public string NpcTextType { get; set; }
        public string Text { get; set; }
    }
}
