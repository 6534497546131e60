/*
 * Displays a message given to Init as is, without translation, refreshes the panel's fixed
 * translated labels, and closes on confirm after a click sound.
 */
using IXNETEC.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class AlertPanelView : BasePanelView
	{
		public Text AlertText;

		public void Init(string alertText)
		{
			AlertText.text = alertText;
			UpdateTranslateText();
		}

		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
		}
	}
}
