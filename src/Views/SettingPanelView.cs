/*
 * Drives the settings panel. Init reads music volume, sound volume and the notification flag from
 * PlayerPrefs and redraws their labels; each button then updates the field, writes it back to
 * PlayerPrefs and redraws. Music and sound step through four fixed levels, and the label text is
 * chosen by exact comparison against those same values. A language picker hides the button for the
 * current language and swaps visibility when another is chosen, then retranslates every view.
 * Cheat buttons are shown only when the application details enable them, and the reset button
 * needs two taps before it resets the game.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using IXNETEC.Models;
using IXNETEC.Services;
using IXNETEC.Business;
using static IXNETEC.Business.Translation;

namespace IXNETEC.Views
{
    public class SettingPanelView : BasePanelView
    {
        //References
        public Text MusicText;
        public Text SoundText;
        public Text NotificationText;

        public GameObject MusicOff;
        public GameObject SoundOff;
        public GameObject NotificationOff;
        
        public Button LeaderboardButton;

        public GameObject ContentLanguage;
        public Button BtnEnglish;
        public Button BtnChineseTW;
        public Button BtnChineseCN;

        //Property
        public Button UnlockAllButton;
        public Button EarnCurrencyButton;
        public Button ResetCurrencyButton;
        public Button ResetButton;
        public Text ResetText;

        private float _musicVolume;
        private float _soundVolume;
        private bool _notificationEnabled;
        /// <summary>
        /// Counts taps on the reset button. Init sets it back to 0, so reopening the panel requires
        /// two taps again.
        /// </summary>
        private int _resetCount = 0;

        //Service
        private SocialService _socialService;

        //Lang
        private Language _prevLang; //current setting, when pop-up, once choose != prev => update prev --> setLang

        public void Init()
        {
            _resetCount = 0;

            // GetFloat returns 0 when a key has never been saved, so on a first run both volumes
            // read as 0 and are shown as off.
            _musicVolume = PlayerPrefs.GetFloat("music_volume");
            _soundVolume = PlayerPrefs.GetFloat("sound_volume");
            // The notification flag is stored as a float, 1 for on and 0 for off, matching what
            // OnNotificationButtonClick writes.
            _notificationEnabled = PlayerPrefs.GetFloat("notification_enabled") == 1;

            UpdateNotification();
            UpdateMusicVolume();
            UpdateSoundVolume();
            UpdateSocial();

            InvokeCommitDatabase();

            // The four debug buttons share one switch, so they are shown or hidden together.
            UnlockAllButton.gameObject.SetActive(IXNETECApplicationDetails.CurrentDetails.EnableCheat);
            EarnCurrencyButton.gameObject.SetActive(IXNETECApplicationDetails.CurrentDetails.EnableCheat);
            ResetCurrencyButton.gameObject.SetActive(IXNETECApplicationDetails.CurrentDetails.EnableCheat);
            ResetButton.gameObject.SetActive(IXNETECApplicationDetails.CurrentDetails.EnableCheat);

            LeaderboardButton.gameObject.SetActive(true);

            // The language list starts hidden and is opened only by OnLanguageButtonClick.
            ContentLanguage.gameObject.SetActive(false);

            UpdateTranslateText();
        }

        /// <summary>
        /// Resolves the service on first use and reuses the cached instance afterwards.
        /// </summary>
        private SocialService SocialService
        {
            get
            {
                if (_socialService == null)
                {
                    _socialService = SC.Resolve<SocialService>();
                }

                return _socialService;
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            //Text
            ResetText.text = UserService.GetTranslatedMessage("Reset Game!");

            // Redraws the state labels so they pick up the newly selected language.
            UpdateNotification();
            UpdateMusicText();
            UpdateSoundText();
        }

        public void UpdateNotification()
        {
            //Toggle Notification
            NotificationOff.SetActive(!_notificationEnabled);
            NotificationText.text = string.Format("{0}:{1}", UserService.GetTranslatedMessage("Notification"),
                _notificationEnabled ? UserService.GetTranslatedMessage("on") : UserService.GetTranslatedMessage("off"));
        }

        public void UpdateMusicVolume()
        {
            // The value is saved and passed to the sound manager on every change, not only when
            // the panel closes.
            PlayerPrefs.SetFloat("music_volume", _musicVolume);
            SoundManager.MusicVolume = _musicVolume;
            //Toggle Music
            MusicOff.SetActive(_musicVolume == 0);
            UpdateMusicText();
        }

        private void UpdateMusicText()
        {
            var musicStr = UserService.GetTranslatedMessage("Music");
            // The comparisons are exact, so only the four values set by OnMusicButtonClick match.
            // Any other stored value leaves the label unchanged.
            if (_musicVolume == 0)
            {
                MusicText.text = string.Format("{0}: {1}", musicStr, UserService.GetTranslatedMessage("off"));
            }
            else if (_musicVolume == 0.35f)
            {
                MusicText.text = string.Format("{0}: {1}", musicStr, UserService.GetTranslatedMessage("low"));
            }
            else if (_musicVolume == 0.7f)
            {
                MusicText.text = string.Format("{0}: {1}", musicStr, UserService.GetTranslatedMessage("medium"));
            }
            else if (_musicVolume == 1f)
            {
                MusicText.text = string.Format("{0}: {1}", musicStr, UserService.GetTranslatedMessage("high"));
            }
        }

        public void UpdateSoundVolume()
        {
            PlayerPrefs.SetFloat("sound_volume", _soundVolume);
            SoundManager.SoundVolume = _soundVolume;
            //Toggle Sound
            SoundOff.SetActive(_soundVolume == 0);
            UpdateSoundText();
        }

        public void UpdateSoundText()
        {
            var soundStr = UserService.GetTranslatedMessage("Sound");
            if (_soundVolume == 0)
            {
                SoundText.text = string.Format("{0}: {1}", soundStr, UserService.GetTranslatedMessage("off"));
            }
            else if (_soundVolume == 0.35f)
            {
                SoundText.text = string.Format("{0}: {1}", soundStr, UserService.GetTranslatedMessage("low"));
            }
            else if (_soundVolume == 0.7f)
            {
                SoundText.text = string.Format("{0}: {1}", soundStr, UserService.GetTranslatedMessage("medium"));
            }
            else if (_soundVolume == 1f)
            {
                SoundText.text = string.Format("{0}: {1}", soundStr, UserService.GetTranslatedMessage("high"));
            }
        }

        public void OnMusicButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Each tap moves one step through 0, 0.35, 0.7, 1 and back to 0. A value outside these
            // four matches no branch and is saved unchanged.
            if (_musicVolume == 0)
            {
                _musicVolume = 0.35f;
            }
            else if (_musicVolume == 0.35f)
            {
                _musicVolume = 0.7f;
            }
            else if (_musicVolume == 0.7f)
            {
                _musicVolume = 1f;
            }
            else if (_musicVolume == 1f)
            {
                _musicVolume = 0;
            }
            UpdateMusicVolume();
        }

        public void OnSoundButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Uses the same four-step cycle as music: 0, 0.35, 0.7, 1, then back to 0.
            if (_soundVolume == 0)
            {
                _soundVolume = 0.35f;
            }
            else if (_soundVolume == 0.35f)
            {
                _soundVolume = 0.7f;
            }
            else if (_soundVolume == 0.7f)
            {
                _soundVolume = 1f;
            }
            else if (_soundVolume == 1f)
            {
                _soundVolume = 0;
            }
            UpdateSoundVolume();
        }
        
        public void OnNotificationButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            _notificationEnabled = !_notificationEnabled;
            // Writes 1 or 0 so the float test in Init reads the flag back correctly.
            PlayerPrefs.SetFloat("notification_enabled", _notificationEnabled ? 1 : 0);

            UpdateNotification();
        }

        public void OnRateUsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Application.OpenURL("market://details?id=com.example.game");
        }

        private void UpdateSocial()
        {
        }

        public void OnSocialButtonClick()
        {
            // Acts as a toggle: signs out when the service is already initialised, and otherwise
            // initialises it.
            if (SocialService.Inited)
            {
                SocialService.SignOut();
                UpdateSocial();
            }
            else
            {
                SocialService.Init(success =>
                {
                    UpdateSocial();
                });
            }
        }

        public void OnLeaderboardButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Init runs on every tap. The score is submitted and the leaderboard shown only when
            // the callback reports success; the social state is refreshed either way.
            SocialService.Init(success =>
                {
                    if (success)
                    {
                        UserService.SubmitToLeaderboard();
                        SocialService.ShowLeaderBoard();
                    }
                    UpdateSocial();
                }
            );
        }

        public void OnFollowUsButtonClick()
        {
            Application.OpenURL("https://www.facebook.com/examplegame/");
        }

        public void OnMelsatraButtonClick()
        {
            Application.OpenURL("http://www.studio.example");
        }

        public void OnCreditsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
        }

        public void OnMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            var receiver = "support@studio.example";
            var subject = "Feedback/Issue";
            // Argument 6 is the newline inserted between fields; arguments 0 to 5 are the time,
            // skin name, version, device identifier, device model and operating system.
            var body = string.Format("--------DO NOT DELETE!--------{6} UTC Time:{0}{6} Game:{1}{6} Version:{2}{6} Reference ID:{3}{6}{4} OS:{5}{6}--------DO NOT DELETE!--------{6}", 
                DateTime.UtcNow.ToUniversalTime(), 
                ApplicationDetails.CurrentDetails.SkinName,
                ApplicationDetails.CurrentDetails.ApplicationVersion,
                SystemInfo.deviceUniqueIdentifier,
                SystemInfo.deviceModel,
                SystemInfo.operatingSystem, 
                Environment.NewLine);
            // Only the body is escaped; the receiver and subject are joined in unchanged.
            body = EscapeURL(body + "Dear Melsatra, " + Environment.NewLine);
            
            Debug.Log("mailto:" + receiver + "?subject=" + subject + "&body=" + body);
            Application.OpenURL("mailto:" + receiver + "?subject=" + subject + "&body=" + body);
        }

        string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void OnLanguageButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Remembers the current language so SetLang can tell whether a tap is a real change.
            _prevLang = UserService.GetLang();
            EnableAllLangBtn();
            // Shows every language button, then hides the current language's button, so only the
            // alternatives can be chosen.
            SwitchOnOffLangBtn(false, _prevLang );

            ContentLanguage.SetActive(true);
        }

        public void OnUnlockAllButtonClick()
        {
            // Resets each unowned trader to an idle, level-1 state with full earn timers before
            // marking it owned and saving it.
            foreach (var userTrader in UserService.UserTraderList.Where(x => !x.IsOwned))
            {
                userTrader.ActionType = "Idle";
                userTrader.ActionRemainTime = UserService.GetTraderAnimationTime("Idle");
                userTrader.Level = 1;
                userTrader.EarnCoinRemainTime = userTrader.Trader.EarnCoinPeriod;
                userTrader.EarnLearningRemainTime = userTrader.Trader.EarnLearningPeriod;
                userTrader.IsOwned = true;

                UserTraderDao.Save(userTrader);
            }

            foreach (var userTraderSpot in UserService.UserTraderSpotList.Where(x => !x.Show))
            {
                userTraderSpot.Show = true;
                UserTraderSpotDao.Save(userTraderSpot);
            }

            foreach (var userDecoration in UserService.UserDecorationList.Where(x => !x.Owned))
            {
                userDecoration.Owned = true;
                UserDecorationDao.Save(userDecoration);
            }

            // Achievement checking is started again after the unlocks so it takes the newly owned
            // items into account.
            UserService.InitCheckingAchievement();
        }

        public void OnEarnCurrencyButtonClick()
        {
            UserService.SetHasCheated();
            // Marks the profile as cheated before any currency is added.
            UserService.EarnCoin(1000000000000);
            UserService.EarnLearning(10000);
            UserService.EarnGem(10000);
        }

        public void OnResetCurrencyButtonClick()
        {
            // Zeroes all three balances and saves them in one call, then clears every
            // achievement's progress.
            UserService.UserData.UserCoin = 0;
            UserService.UserData.UserGem = 0;
            UserService.UserData.UserLearning = 0;
            UserDataDao.Save(UserService.UserData);

            foreach (var userAchievement in UserService.UserAchievementList)
            {
                userAchievement.Amount = 0;
                userAchievement.Rating = 0;
                UserAchievementDao.Save(userAchievement);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void OnResetButtonClick()
        {
            // The first tap only arms the reset and changes the label; the second and later taps
            // reset the game.
            if (_resetCount == 0)
            {
                _resetCount++;

                ResetText.text = UserService.GetTranslatedMessage("Tap again to Reset!");
            }
            else
            {
                // Looks the root object up by name, so it depends on an object called ProjectRoot
                // existing in the scene.
                GameObject.Find("ProjectRoot").GetComponent<ProjectRoot>().ResetGame();
            }
        }

        public override void Close(bool transition = true)
        {
            base.Close(transition);
        }

        public void OnBtnEnglishClick()
        {
            SetLang(Language.en);
        }

        public void OnBtnChineseTWClick()
        {
            SetLang(Language.zhtw);
        }

        public void OnBtnChineseCNClick()
        {
            SetLang(Language.zhcn);
        }

        public void OnBtnContentLangCloseClick()
        {
            ContentLanguage.SetActive(false);
        }

        //set lang and update view
        private void SetLang(Language lang )
        {
            // Choosing the language already in use does nothing, so no save or retranslation
            // happens.
            if( _prevLang != lang )
            {
                // Shows the previous language's button again and hides the new one, keeping the
                // current language hidden from the list.
                SwitchOnOffLangBtn(true, _prevLang );
                SwitchOnOffLangBtn(false, lang );

                _prevLang = lang;

                // Saves the language, then updates every view so all visible text changes at once.
                UserService.SetLang( lang, true );
                ViewManager.UpdateTranslation();
            }
        }

        private void SwitchOnOffLangBtn( bool on, Language lang )
        {
            // A language with no case here changes no button.
            switch( lang )
            {
            case Language.en:
                BtnEnglish.gameObject.SetActive(on);   
                break;
            case Language.zhcn:
                BtnChineseCN.gameObject.SetActive( on );   
                break;
            case Language.zhtw:
                BtnChineseTW.gameObject.SetActive( on );
                break;
            }
        }

        private void EnableAllLangBtn()
        {
            // Goes through every Language value, so all three buttons are shown before one is
            // hidden.
            foreach (Language lang in Enum.GetValues(typeof(Language)))
            {
                SwitchOnOffLangBtn(true, lang); 
            }
        }
    }
}
