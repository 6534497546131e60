using System;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// A text of a view and the message it shows in the player's language (UpdateTranslateText).
    /// </summary>
    [Serializable]
    public class TranslateTextObject
    {
        public Text TranslateText;
        public string TextValue;
    }
}
