namespace IXNETEC.Views
{
    /// <summary>
    /// Which traders TraderDetailPanelView pages through: none (one trader alone), the seated
    /// ones, or the owned ones without a seat.
    /// </summary>
    public enum TraderDetail
    {
        None,
        Active,
        Disable
    }
}
