/*
 * Shows the reward of the user's current mail and lets the player claim it, reject it, or first
 * watch an ad. Init reads UserService.UserMail and picks between an ad-offer container and a
 * normal one. It then fills either a currency row for coin or gem drops or a skill row for timed
 * skill mails. Watching an ad records the watch and reruns Init so the panel redraws. Confirming
 * or rejecting reports to UserService and closes.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;
using IXNETEC.Business;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    /// <summary>
    /// Represents a game view.
    /// </summary>
    public class MailRewardPanelView : BasePanelView
    {
        private AdColonyService _AdcolonyService;

        public GameObject AdsContainer;
        public GameObject NormalContainer;

        public GameObject CurrencyContainer;
        public GameObject SkillContainer;

        public Image CurrencyIcon;
        public Text AmountText;

        public Image SkillIcon;
        public Text SkillText;
        public Text SkillDurationText;

        public void Init()
        {
            // The null check in OnWatchButtonClick covers the case where this leaves the field
            // null.
            Melsatra.SC.TryResolve(out _AdcolonyService);

            var mail = UserService.UserMail.Mail;
            var currencyIconName = mail.MailType.Contains("Gem") ? "icon_gem" : "icon_coin";

            // The two containers are exact complements: the ad offer shows only for an ad mail not
            // yet watched by a non-paying user, and the normal container shows in every other
            // case.
            AdsContainer.SetActive(mail.WatchAds && !UserService.UserMail.AdsWatched && !UserService.UserStats.Paid);
            NormalContainer.SetActive(!mail.WatchAds || UserService.UserMail.AdsWatched || UserService.UserStats.Paid);

            if (mail.MailType == "CoinDrop" || mail.MailType == "GemDrop")
            {
                CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(currencyIconName);

                if (mail.MailType == "CoinDrop")
                {
                    // Uses the current skill upgrade amount, or the next one when none is current.
                    var skillUpgradeAmount = UserService.KatchingMoment.CurrentSkillUpgrade != null
                      ? UserService.KatchingMoment.CurrentSkillUpgrade.Amount
                      : UserService.KatchingMoment.NextSkillUpgrade.Amount;
                    
                    // The coin reward scales with that upgrade amount and the gift-box buff, then
                    // truncates; for example, Amount 10, upgrade 5 and buff 1.5 give 75, shown as
                    // "+" followed by the shortened form.
                    AmountText.text = "+" + Converters.ShortenNumberText((long)(mail.Amount * skillUpgradeAmount * UserService.GiftBoxBuff));
                }
                else
                {
                    AmountText.text = "+" + Converters.ShortenNumberText((long)mail.Amount);
                }

                CurrencyContainer.SetActive(true);
                SkillContainer.SetActive(false);
            }
            else
            {
                switch (mail.MailType)
                {
                    case "AutomatedTrading":
                        SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(UserService.AutomatedTrading.Skill.Icon);

                        // Amount times the current coin-tap upgrade amount, truncated to int; for
                        // example, 2 × 3.5 gives 7 per second.
                        var increaseValue = (int)(mail.Amount * UserService.CoinTap.CurrentSkillUpgrade.Amount);
                        SkillText.text = string.Format(UserService.GetTranslatedMessage("Performs {0} Coin Earnings per second"), increaseValue);
                        SkillDurationText.text = string.Format(UserService.GetTranslatedMessage("for {0} seconds"), mail.Duration);
                        break;
                    
                    case "MajorTrade":
                        SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(UserService.MajorTrade.Skill.Icon);

                        // Amount is multiplied by 100 for display; for example, 0.25 is shown as
                        // 25%.
                        var increasePercentage = mail.Amount * 100;
                        SkillText.text = string.Format(UserService.GetTranslatedMessage("Increase Coin Tap Earnings by {0}%"), increasePercentage);
                        SkillDurationText.text = string.Format(UserService.GetTranslatedMessage("for {0} seconds"), mail.Duration);
                        break;
                }

                // Mail types matching neither case still show the skill row, with whatever the row
                // already held.
                CurrencyContainer.SetActive(false);
                SkillContainer.SetActive(true);
            }

            InvokeCommitDatabase();
            UpdateTranslateText();
        }

            public void OnCloseButtonClick()
            {
                SoundManager.PlayButtonGeneral();
                Close();
            }

            public void OnRejectButtonClick()
            {
                SoundManager.PlayButtonNegative();
                UserService.RejectUserMail();
                Close();
            }

            public void OnWatchButtonClick()
            {
                SoundManager.PlayButtonGeneral();

                if (_AdcolonyService != null)
                {
                    _AdcolonyService.PlayV4VCAd();
                }

                // The watch is recorded whether or not an ad service was resolved, and Init then
                // redraws the panel from the updated mail state.
                UserService.WatchAdsUserMail();
                Init();
            }

            public void OnConfirmButtonClick()
            {
                SoundManager.PlayButtonBuy();
                var mail = UserService.UserMail.Mail;

                // Only coin drops get the coin burst effect before ActiveUserMail and Close run.
                if (mail.MailType == "CoinDrop")
                {
                    EffectManager.MassiveCoinEffect();
                }

                UserService.ActiveUserMail();
                Close();
            }
        }
    }
