namespace IXNETEC.Business
{
    /// <summary>
    /// A line a character says in a speech bubble (config row).
    /// </summary>
    public class BubbleText
    {
        public int BubbleTextId { get; set; }
        public string BubbleTextType { get; set; }
        public string BubbleCharacterType { get; set; }
        public int TraderId { get; set; }
        public string Text { get; set; }
    }
}
