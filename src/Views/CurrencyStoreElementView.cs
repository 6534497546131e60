/*
 * Shows one store product row: Init records the product, sets its icon, dollar price and
 * translated name. A buy click on an "IAP" product starts a purchase through IAPService. The store
 * panel's IsPurchasing flag is shared by all rows and blocks a second purchase while one is in
 * progress.
 */
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using IXNETEC.Services;

namespace IXNETEC.Views {
  public class CurrencyStoreElementView: BaseView {
    public Image ProductIcon;
    public Text NameText;
    public Button BuyButton;
    public Text CostText;
    public StoreProduct StoreProduct { get; set; }

    public void Init(StoreProduct storeProduct) {
      StoreProduct = storeProduct;
      ProductIcon.sprite = ViewManager.IconAtlas.GetSprite(storeProduct.Icon);
      CostText.text = "$" + storeProduct.PurchaseCost.ToString();
      UpdateTranslateText();
    }

    public void UpdateTranslateText() {
      if (StoreProduct != null) {
        // "[NEW_LINE]" markers in the translated description become real line breaks.
        NameText.text = UserService.GetTranslatedMessage(StoreProduct.Description).Replace("[NEW_LINE]", "\n");
      }
    }

    public void OnBuyButtonClick() {
      if (StoreProduct.PurchaseType == "IAP") {
        if (!ViewManager.StorePanelView.IsPurchasing) {
          ViewManager.StorePanelView.IsPurchasing = true;
          SC.Resolve<IAPService>().Purchase(StoreProduct.Sku);
        }
      }
    }
  }
}
