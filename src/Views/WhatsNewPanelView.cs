/*
 * Shows the application version as the title and sizes the log entry to fit its text, with
 * handlers to close the panel and to open an external web page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace IXNETEC.Views
{
    public class WhatsNewPanelView : BasePanelView
    {
        public LayoutElement LogElement;
        public Text LogTitleText;
        public Text LogText;

        public void Init()
        {
            LogTitleText.text = String.Format("Version {0}", IXNETECApplicationDetails.CurrentDetails.ApplicationVersion);
            // Adds 33 units to the log text's preferred height, so a text 200 high gives a
            // minHeight of 233.
            LogElement.minHeight = LogText.preferredHeight + 33f;
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            this.Close();
            // Runs after Close so the background overlay is updated with this panel closed.
            ViewManager.UpdateBgOverlay();
        }

        public void OnFacebookButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Application.OpenURL("https://www.facebook.com/taptaptrillionaire/");
        }
    }
}
