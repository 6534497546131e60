/*
 * Shows a time-limited bundle offer. Init loads a bundle-specific visual prefab into the
 * container, fills in the name, value and price, and subscribes to the bundle's remaining time so
 * the countdown text stays current and the panel closes itself when the time reaches 0. Buying
 * goes through the same shared purchase flag as the store, and a background image spins every
 * frame.
 */
using Melsatra;
using System;
using IXNETEC.Business;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class StoreProductBundlePanelView : BasePanelView
    {
        /// <summary>
        /// Both strings are translation keys with a {0} slot, filled in after translation.
        /// </summary>
        const string RemainStr = "{0} remaining";
        const string ValueStr = "{0} value!";

        public GameObject RotateBg;
        public GameObject ProductContainer;
        public Text RemainTimeText;
        public Text BundleNameText;
        public Text ValueText;
        public Text BuyButtonText;

        public UserStoreProductBundle UserStoreProductBundle { get; set; }

        public void Init(UserStoreProductBundle userStoreProductBundle)
        {
            UserStoreProductBundle = userStoreProductBundle;

            //StoreProduct Prefabs
            var storeProductPrefab = Resources.Load("Views/UI/StoreProductBundle/StoreProductBundle" + UserStoreProductBundle.StoreProductId) as GameObject;
            // When no prefab exists for this product id, the panel shows no product visual and
            // still works.
            if (storeProductPrefab != null)
            {
                var storeProductObj = Instantiate(storeProductPrefab);
                storeProductObj.GetComponent<RectTransform>().SetParent(ProductContainer.transform);
                // Anchored at the container's origin, with the scale reset after reparenting.
                storeProductObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                storeProductObj.transform.localScale = Vector3.one;
                storeProductObj.GetComponent<BasePanelView>().UpdateTranslateText();
            }
        
            //Text
            BundleNameText.text = UserService.GetTranslatedMessage(UserStoreProductBundle.StoreProduct.Name);
            var valueTextStr = UserService.GetTranslatedMessage(ValueStr);
            // The translated text is formatted with the bundle value as a USD amount, for example
            // "$20 USD".
            ValueText.text = string.Format(valueTextStr, "$" + UserStoreProductBundle.StoreProduct.BundleValue + " USD");
            BuyButtonText.text = "$" + UserStoreProductBundle.StoreProduct.PurchaseCost.ToString() + " USD";

            //RemainTime
            AddDisposable(PropertyWeakSubscription.Subscribe(UserStoreProductBundle, () => UserStoreProductBundle.RemainTime, OnRemainTimeChanged));
            // Called once right away so the countdown shows before the first change arrives.
            OnRemainTimeChanged();

            UpdateTranslateText();
        }

        public void OnRemainTimeChanged()
        {
            var remainTimeStr = UserService.GetTranslatedMessage(RemainStr);
            RemainTimeText.text = string.Format(remainTimeStr, Converters.UnitTimerText(UserStoreProductBundle.RemainTime, true, 2));

            // Reaching 0 closes the panel, which drops the subscription through the base close.
            if (UserStoreProductBundle.RemainTime == 0)
            {
                Close();
            }
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonBuy();
            // The buy sound plays even when a purchase is already running and the tap starts
            // nothing.
            if (!ViewManager.StorePanelView.IsPurchasing)
            {
                ViewManager.StorePanelView.IsPurchasing = true;
                SC.Resolve<IAPService>().Purchase(UserStoreProductBundle.StoreProduct.Sku);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void Update()
        {
            // Turns the background 1 degree per frame, so its speed follows the frame rate.
            RotateBg.transform.localEulerAngles = new Vector3(0,0,RotateBg.transform.localEulerAngles.z - 1);
        }
    }
}
