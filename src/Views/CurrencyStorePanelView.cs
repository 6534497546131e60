/*
 * Shows a "Not enough" panel for a currency. Init reads the user's balance of that currency and,
 * only for Gem, adds up to two product rows: the first pack that covers the shortfall and the
 * largest pack. Other currencies get the title alone. Close destroys the rows, because Init
 * appends to List.
 */
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Services;

namespace IXNETEC.Views {
  public class CurrencyStorePanelView: BasePanelView {
    public Text TitleText;
    public LayoutGroup StoreElementGrid;
    public GameObject StoreElementPrefab;
    public List<CurrencyStoreElementView> List = new List<CurrencyStoreElementView>();
    string _currencyType;
    public void Init(string currencyType, long currencyCost) {
      _currencyType = currencyType;
      // An unrecognised currency type leaves the balance at 0, so the whole cost counts as the
      // shortfall.
      long userCurrency = 0;
      switch (currencyType) {
        case "Coin":
          userCurrency = UserService.UserData.UserCoin;
          break;
        case "Gem":
          userCurrency = UserService.UserData.UserGem;
          break;
        case "Learning":
          userCurrency = UserService.UserData.UserLearning;
          break;
      }
      if (currencyType == "Gem") {
        // Shortfall is cost minus balance; e.g. cost 500 with 120 held needs Amount ≥ 380. The
        // first matching pack in list order is taken, not necessarily the smallest. If it is also
        // the largest pack, both rows show the same product.
        var coveringPack = UserService.StoreProductList.Where(x => x.ProductType == currencyType && x.Amount >= (currencyCost - userCurrency)).FirstOrDefault();
        var largestPack = UserService.StoreProductList.Where(x => x.ProductType == currencyType).OrderByDescending(x => x.Amount).FirstOrDefault();
        if (coveringPack != null) {
          List.Add(CreateElementView(coveringPack));
        }
        if (largestPack != null) {
          List.Add(CreateElementView(largestPack));
        }
      }
      UpdateTranslateText();
    }

    public override void UpdateTranslateText() {
      base.UpdateTranslateText();
      if (_currencyType != null) {
        TitleText.text = string.Format(UserService.GetTranslatedMessage("Not enough {0}"), UserService.GetTranslatedMessage(_currencyType));
      }
      var count = List.Count;
      for (var i = 0; i < count; i++) {
        List[i].UpdateTranslateText();
      }
    }

    public CurrencyStoreElementView CreateElementView(StoreProduct storeProduct) {
      var go = GameObject.Instantiate(StoreElementPrefab);
      go.transform.SetParent(StoreElementGrid.transform);
      go.transform.localScale = Vector3.one;
      var view = go.GetComponent<CurrencyStoreElementView>();
      view.Init(storeProduct);
      return view;
    }

    public void OnCloseButtonClick() {
      SoundManager.PlayButtonGeneral();
      Close();
    }

    /// <summary>
    /// Rows are destroyed and the list emptied so the next Init does not add to old rows.
    /// </summary>
    public override void Close(bool transition = true) {
      foreach (var view in List) {
        view.ClearDisposables();
        Destroy(view.gameObject);
      }
      List.Clear();
      base.Close(transition);
    }
  }
}
