/*
 * Quit confirmation dialog: the close handler only dismisses the panel, and the yes handler quits
 * the application.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class QuitGamePanelView : BasePanelView
    {
        public void onCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void OnYesButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Application.Quit();
        }
    }
}
