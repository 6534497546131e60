/*
 * Shows one product in the store grid. Init fills in the icon and the price, using a currency icon
 * or a plain USD price for in-app purchases. Resubscribe works out the amount the product gives,
 * finds any matching active hold buff and subscribes to its type, and it runs again after a hold
 * buff is bought. FixedUpdate keeps the skill-refresh marker in step with the player's skills. A
 * buy tap goes to the in-app purchase service, spends currency and applies the product, or opens
 * the gem store when gems are short.
 */
using System.Linq;
using DG.Tweening;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class StoreElementView : BaseElementView
    {
        public Image ProductIcon;
        public Text NameText;
        public Text DescriptionText;

        public Button BuyButton;
        public Text CostText;
        public GameObject ActiveContainer;
        public GameObject SkillRefreshedContainer;
        public Image CostIcon;

        public StoreProduct StoreProduct { get; set; }
        public UserBuff UserBuff { get; set; }

        /// <summary>
        /// The amount the product gives, computed in Resubscribe. For Coin products it depends on
        /// earn rates at that moment.
        /// </summary>
        private long _totalAmount;

        public void Init(StoreProduct storeProduct)
        {
            UpdateScrollRect();

            StoreProduct = storeProduct;

            //Image
            ProductIcon.sprite = ViewManager.IconAtlas.GetSprite(storeProduct.Icon);

            //Buttom
            if (storeProduct.PurchaseType == "IAP")
            {
                CostIcon.gameObject.SetActive(false);
                // With no currency icon, the price text is stretched to the left edge.
                CostText.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
                CostText.text = "$" + storeProduct.PurchaseCost.ToString() + " USD";
            }
            else
            {
                CostIcon.gameObject.SetActive(true);
                // The currency icon's sprite name is built from the purchase type, so a Gem type
                // looks up "icon_gem".
                CostIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_" + storeProduct.PurchaseType.ToLower());
                CostText.GetComponent<RectTransform>().offsetMin = new Vector2(3,0);
                CostText.text = storeProduct.PurchaseCost.ToString();
            }

            Resubscribe();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            if (StoreProduct != null)
            {
                NameText.text = UserService.GetTranslatedMessage(StoreProduct.Name);
            }

            UpdateDescription();
        }

        public void Resubscribe()
        {
            // Old subscriptions are removed first, so repeated calls never leave two subscriptions
            // on the same buff.
            ClearDisposables();

            //Calculate Total 
            switch (StoreProduct.ProductType)
            {
                case "Coin":
                    // Coin products give Amount times the coins per second from traders plus the
                    // tap upgrade amount; for example an Amount of 3600, 50 per second and a tap
                    // amount of 10 give 216000.
                    _totalAmount = (long)(StoreProduct.Amount * (UserService.GetTotalTraderEarnCoinPerSecond(true) + UserService.CoinTap.CurrentSkillUpgrade.Amount));
                    break;
                default:
                    _totalAmount = StoreProduct.Amount;
                    break;
            }
            UpdateDescription();

            //UserBuff
            if (StoreProduct.ProductType == "CoinHold")
            {
                // A hold buff is matched by type and by amount, so each hold product only tracks
                // the buff of its own size.
                UserBuff = UserService.UserBuffList.FirstOrDefault(x => x.BuffType == "CoinHold" && x.Amount == StoreProduct.Amount);
            }
            else
            {
                UserBuff = null;
            }

            if (UserBuff != null)
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(UserBuff, () => UserBuff.BuffType, OnUserBuffBuffTypeChanged));
                // Called once right away, because the subscription reports only later changes.
                OnUserBuffBuffTypeChanged();
            }
            
            UpdateButton();
            
            // Hidden here; for RefreshSkill products FixedUpdate shows it again on the next
            // physics step if it applies.
            SkillRefreshedContainer.SetActive(false);
        }

        private void UpdateDescription()
        {
            var description = UserService.GetTranslatedMessage(StoreProduct.Description).Replace("[AMOUNT]", Converters.ShortenNumberText(_totalAmount));
            DescriptionText.text = description.Replace("[NEW_LINE]", "\n"); ;
        }

        public void FixedUpdate()
        {
            if (StoreProduct.ProductType == "RefreshSkill")
            {
                // && binds tighter than ||, so each line is one skill that is both levelled and
                // not idle. The marker is shown only when no skill is in that state.
                var shouldDisable = UserService.KatchingMoment.Level > 0 && UserService.KatchingMoment.ActionType != "Idle" ||
                    UserService.MajorTrade.Level > 0 && UserService.MajorTrade.ActionType != "Idle" ||
                    UserService.AutomatedTrading.Level > 0 && UserService.AutomatedTrading.ActionType != "Idle" ||
                    UserService.MotivationalSpeech.Level > 0 && UserService.MotivationalSpeech.ActionType != "Idle";
                var isActive = !shouldDisable;
                // SetActive is called only when the state changes, not on every step.
                if (SkillRefreshedContainer.activeSelf != isActive)
                {
                    SkillRefreshedContainer.SetActive(isActive);
                }
            }
        }

        public void OnUserBuffBuffTypeChanged()
        {
            UpdateButton();
        }

        public void UpdateButton()
        {
            // The buy button is shown when there is no matching buff or when its type is "None".
            // The active marker is shown only while the buff is "CoinHold".
            BuyButton.gameObject.SetActive(UserBuff == null || UserBuff.BuffType == "None");
            ActiveContainer.SetActive(UserBuff != null && UserBuff.BuffType == "CoinHold");
        }

        public void OnBuyButtonClick()
        {
            if (StoreProduct.PurchaseType == "IAP")
            {
                // IsPurchasing lives on the store panel and is shared by every element and the
                // bundle panel. While it is true, further taps start no purchase.
                if (!ViewManager.StorePanelView.IsPurchasing)
                {
                    ViewManager.StorePanelView.IsPurchasing = true;
                    SC.Resolve<IAPService>().Purchase(StoreProduct.Sku);
                }
            }
            else if (UserService.CanSpendCurrency(StoreProduct.PurchaseType, (int)StoreProduct.PurchaseCost))
            {
                // Currency is spent before the product is applied, using the cost cast to int.
                UserService.SpendCurrency(StoreProduct.PurchaseType, (int)StoreProduct.PurchaseCost);

                //Separate logic
                switch (StoreProduct.ProductType)
                {
                    case "Coin":
                        // Adds the amount computed at the last Resubscribe, which is the same
                        // figure the description shows.
                        UserService.AddMassiveEarnCoin(_totalAmount);
                        EffectManager.MassiveCoinEffect();
                        UserService.UpdateStatsAction("MakeItRainGemSpent", (int)StoreProduct.PurchaseCost);
                        ViewManager.EarnCurrencyPanelView.Show();
                        ViewManager.EarnCurrencyPanelView.Init(StoreProduct.ProductType, _totalAmount, EarnType.Others);
                        break;
                    case "CoinHold":
                        SoundManager.PlayButtonGem();
                        UserService.AddUserBuff(StoreProduct);
                        UserService.UpdateStatsAction("PowerOfHoldingGemSpent", (int)StoreProduct.PurchaseCost);
                        // Runs again after the buff is added, so the new buff is found and the buy
                        // button is swapped for the active marker.
                        Resubscribe();
                        break;
                    case "RefreshSkill":
                        SoundManager.PlayButtonGem();
                        UserService.RefreshAllPlayerSkill();
                        UserService.UpdateStatsAction("SkillRefreshGemSpent", (int)StoreProduct.PurchaseCost);
                        
                        //Remove all existed Effect
                        var container = GameObject.FindGameObjectWithTag("BuffEffectParent");
                        // Each buff effect's sequence is cleared before the effect is despawned.
                        foreach (var item in container.GetComponentsInChildren<SequenceObject>())
                        {
                            item.ClearSequence();
                            EffectManager.Despawn(item.gameObject);
                        }
                        break;
                }
            }
            else if (StoreProduct.PurchaseType == "Gem")
            {
                // Only a gem shortfall opens the store; a shortfall in any other currency does
                // nothing.
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init(StoreProduct.PurchaseType, (int)StoreProduct.PurchaseCost);
            }
        }
    }
}
