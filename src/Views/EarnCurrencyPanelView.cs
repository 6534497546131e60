/*
 * Shows a reward popup for a currency gain. It picks a translated title by the kind of earning,
 * sets the currency icon and a shortened "+amount", and slowly spins a background image each frame
 * until the confirm button closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra;

using DG.Tweening;

namespace IXNETEC.Views
{
    /// <summary>
    /// Selects the title template used by Init. DuplicatedTrader is raised by the trader-arrival
    /// overlay when a duplicate trader yields learning.
    /// </summary>
    public enum EarnType
    {
        DuplicatedTrader,
        IAP,
        OfflineVault,
        Others
    }

    public class EarnCurrencyPanelView : BasePanelView
    {
        public Text TitleText;

        public GameObject RotateBg;
        public Image CurrencyIcon;
        public Text AmountText;

        public void Init(string currencyType, long amount, EarnType earnType)
        {
            var currencyText = UserService.GetTranslatedMessage(GetCurrencyText(currencyType));

            // An EarnType without a case leaves TitleText with its previous text.
            switch(earnType)
            {
                case (EarnType.DuplicatedTrader):
                {
                    TitleText.text = string.Format(UserService.GetTranslatedMessage("Your Trader gains\nNew {0}"), currencyText);
                    break;
                }
                case (EarnType.IAP):
                {
                    TitleText.text = string.Format(UserService.GetTranslatedMessage("Purchase Successful!\nAcquired {0}"), currencyText);
                    break;
                }
                case (EarnType.OfflineVault):
                {
                    TitleText.text = string.Format(UserService.GetTranslatedMessage("Your traders earned {0} while you were away."), currencyText);
                    break;
                }
                case (EarnType.Others):
                {
                    TitleText.text = string.Format(UserService.GetTranslatedMessage("You Acquired {0}"), currencyText);
                    break;
                }
            }

            // The sprite name comes from the lowercased currency type. For example "Coin" looks up
            // "icon_coin".
            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + currencyType.ToLower());
            AmountText.text = "+" + Converters.ShortenNumberText(amount);
            
            UpdateTranslateText();
        }
        
        /// <summary>
        /// Converts a currency type to the plural message key that gets translated. "Learning" is
        /// shown as "Books", and any other type gives an empty string, so the title's placeholder
        /// is left blank.
        /// </summary>
        private string GetCurrencyText(string currencyType)
        {
            switch(currencyType)
            {
                case ("Coin"):
                {
                    return "Coins";
                }
                case ("Gem"):
                {
                    return "Gems";
                }
                case ("Learning"):
                {
                    return "Books";
                }
                default:
                {
                    return string.Empty;
                }
            }
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Close();
        }

        public void Update()
        {
            // Subtracts 0.5 degrees per frame rather than per second, so the spin speed follows
            // the frame rate.
            RotateBg.transform.localEulerAngles = new Vector3(0f, 0f, RotateBg.transform.localEulerAngles.z - 0.5f);
        }
    }
}
