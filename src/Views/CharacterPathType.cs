namespace IXNETEC.Views
{
    /// <summary>
    /// The paths a character walks (CharacterView.CharacterPath), named after the action that
    /// walks them.
    /// </summary>
    public enum CharacterPathType
    {
        ComeTransition,
        LeaveTransition,
        DisableTransition,
        DisableReturn,
        LeaveWithTraderTransition,
        StandbyComeTransition,
        StandbyLeaveTransition,
        BuyTransition,
        BuyReturn,
        SellTransition,
        SellReturn
    }
}
