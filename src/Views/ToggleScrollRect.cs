using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The scroll list of a menu panel; the panel switches it off (enabled) while the tutorial
    /// holds the list still.
    /// </summary>
    public class ToggleScrollRect : ScrollRect
    {
    }
}
