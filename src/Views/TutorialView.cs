/*
 * Drives one tutorial step's overlay. If the prefab has a dialog text, Init shows the investor
 * render and types out the translated message at 40 characters per second. Continue is ignored
 * until typing ends; after that it asks UserService to finish the tutorial, which TutorialListView
 * observes. The skip button is shown only when cheats are enabled. It marks every tutorial
 * finished and starts a game directly.
 */
using System;
using DG.Tweening;
using IXNETEC.Business;
using IXNETEC.Models;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class TutorialView : BaseView
    {
        /// <summary>
        /// Holds an untranslated key passed to GetTranslatedMessage; it may contain the
        /// [PLAYER_NAME] and [PERCENTAGE] placeholders.
        /// </summary>
        [TextArea(3,10)]
        public String DialogMessage;
        public Text DialogText;
        public Button SkipTutorialButton;
        private String _tutorialName;
        private String _dialog = String.Empty;
        /// <summary>
        /// Starts true, so prefabs without DialogText accept Continue right away; AnimateDialog
        /// sets it false until typing completes.
        /// </summary>
        private bool _enableContinue = true;

        public TranslateTextObject[] TranslateTextList;

        public void Init(String tutorialName)
        {
            this._tutorialName = tutorialName;
            if (DialogText != null)
            {
                ViewManager.CharacterListView.ShowRenderInvestor("StandIdle", new Vector3(0, 180, 0));
                AnimateDialog();
            }
            if (SkipTutorialButton != null)
            {
                SkipTutorialButton.gameObject.SetActive(IXNETECApplicationDetails.CurrentDetails.EnableCheat);
            }
            // Entries without a Text target are skipped; the array itself is iterated without a
            // null check.
            foreach(TranslateTextObject translateTextObject in TranslateTextList)
            {
                if (translateTextObject.TranslateText != null)
                {
                    translateTextObject.TranslateText.text = UserService.GetTranslatedMessage(translateTextObject.TextValue);
                }
            }
        }

        private void AnimateDialog()
        {
            _dialog = UserService.GetTranslatedMessage(DialogMessage);
            _dialog = _dialog.Replace("[PLAYER_NAME]", UserService.UserData.PlayerName);
            // Trader 101's BaseAccuracy is shown as a percent, so 0.85 becomes
            // Converters.FloatText of 85.
            _dialog = _dialog.Replace("[PERCENTAGE]", Converters.FloatText(UserService.GetTrader(101).BaseAccuracy * 100f));

            // Calculate time for length of string, 40 char per second
            Single dialogTime = _dialog.Length / 40f;
            _enableContinue = false;
            DialogText.text = String.Empty;
            DialogText.DOText(_dialog, dialogTime)
                .SetEase(Ease.Linear)
                .OnComplete(()=> {
                _enableContinue = true;
            });
        }

        public void OnContinueButtonClick()
        {
            if (this._enableContinue)
            {
                SoundManager.PlayButtonGeneral();
                UserService.CheckFinishTutorial(this._tutorialName);
            }
        }

        public void OnSkipTutorialButtonClick()
        {
            if (IXNETECApplicationDetails.CurrentDetails.EnableCheat)
            {
                // Clearing the list view's subscriptions first keeps it from running finish
                // handlers for every tutorial as each ActionType is set below.
                ViewManager.TutorialListView.ClearDisposables();
                // update all to finish
                foreach (var kvp in UserService.UserTutorialDictionary)
                {
                    UserTutorial userTutorial = kvp.Value;
                    userTutorial.ActionType = "Finished";
                    UserTutorialDao.Save(userTutorial);
                }
                UserService.UserTapEvent.ActionRemainTime = 100;
                UserTapEventDao.Save(UserService.UserTapEvent);
                // After the saves, the game is started with fixed values, flags and the HUD are
                // refreshed, and this overlay destroys itself last.
                UserService.InitGame("Tester", 101);
                UserService.UpdateEnableFlags();
                ViewManager.HUDView.Init();
                Destroy(this.gameObject);
            }
        }
    }
}
