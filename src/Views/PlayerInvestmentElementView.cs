/*
 * Shows one held investment row: icon and type art, translated labels, the live price and return
 * percentage, share count and sell value, with buttons to open the detail panel or sell
 * everything. Init stores the record, sets sprites and texts, then Resubscribe registers three
 * property watchers whose disposables go to the base view and runs each handler once so the row
 * fills immediately. Price and lot-count changes also ask the investment menu panel to refresh its
 * total value.
 */
using System.Linq.Expressions;

using UnityEngine;
using UnityEngine.UI;

using Melsatra;

using IXNETEC.Business;

namespace IXNETEC.Views
{
  public class PlayerInvestmentElementView : BaseView
  {
    public Image InvestmentIcon;
    public Image InvestmentTypeBg;
    public Image InvestmentTypeBar;
    public Text InvestmentNameText;
    public Text CurrentPriceText;
    public Text PercentageText;
    public Text RefreshTimeText;
    public Text ShareCountText;
    public Button SellButton;
    public Text SellCostText;
    public Image SellBackground;
    public Text SellButtonText;
    public Text SharesText;

    public UserPlayerInvestment UserPlayerInvestment { get; set; }

    public void Init(UserPlayerInvestment userPlayerInvestment)
    {
      UserPlayerInvestment = userPlayerInvestment;

      InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserPlayerInvestment.PlayerInvestment.Icon);
      InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
      InvestmentTypeBar.sprite = ViewManager.UIAtlas.GetSprite("panel_menu_box_banner_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());

      UpdateTranslateText();
      Resubscribe();
    }

    public void UpdateTranslateText()
    {
      InvestmentNameText.text = UserService.GetTranslatedMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
      SellButtonText.text = UserService.GetTranslatedMessage("Sell All");
      SharesText.text = UserService.GetTranslatedMessage("shares");
    }

    /// <summary>
    /// Each call adds three new subscriptions, then runs every handler once to show the current
    /// values.
    /// </summary>
    public void Resubscribe()
    {
      AddDisposable(UserPlayerInvestment.Subscribe(() => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged));
      AddDisposable(UserPlayerInvestment.Subscribe(() => UserPlayerInvestment.CurrentPrice, OnCurrentPriceChanged));
      AddDisposable(UserPlayerInvestment.Subscribe(() => UserPlayerInvestment.LotCount, OnLotCountChanged));

      OnRemainRefreshTimeChanged();
      OnCurrentPriceChanged();
      OnLotCountChanged();
    }

    public void OnRemainRefreshTimeChanged()
    {
      RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime);
    }

    public void OnCurrentPriceChanged()
    {
      // Return is measured against the buy price: buying at 50 with a current price of 60 gives
      // 20, shown as "(+20%)" in green. The int cast truncates toward zero, so -0.5 shows as
      // "(0%)" in red.
      float returnRate = ((UserPlayerInvestment.CurrentPrice - UserPlayerInvestment.BuyPrice) / UserPlayerInvestment.BuyPrice) * 100;
      string returnRateString = ((int)returnRate).ToString();
      // Prices of 1000 or more are truncated to int and shortened, and smaller ones keep decimals
      // through FloatText.
      string currentPrice = UserPlayerInvestment.CurrentPrice >= 1000 ?
        Converters.ShortenNumberText((int)UserPlayerInvestment.CurrentPrice) :
        Converters.FloatText(UserPlayerInvestment.CurrentPrice);

      CurrentPriceText.text = ((returnRate >= 0) ? "<color=green>" + currentPrice + "</color>" : "<color=red>" + currentPrice + "</color>");
      PercentageText.text = ((returnRate >= 0) ? "<color=green>(+" + returnRateString + "%)</color>" : "<color=red>(" + returnRateString + "%)</color>");

      // Sell value is price times shares per lot times lots held: 2.5 × 100 × 4 gives 1000, cast
      // to long before shortening.
      SellCostText.text = Converters.ShortenNumberText((long) (UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.LotCount));
      ViewManager.PlayerInvestmentMenuPanelView.RefreshTotalValue();
    }

    public void OnLotCountChanged()
    {
      // Shares are lots held times lot size, so 3 lots of 100 show 300.
      ShareCountText.text = Converters.ShortenNumberText(UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot);
      SellCostText.text = Converters.ShortenNumberText((long) (UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.LotCount));
      ViewManager.PlayerInvestmentMenuPanelView.RefreshTotalValue();
    }

    public void OnInvestmentButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      ViewManager.PlayerInvestmentPanelView.Show(true);
      ViewManager.PlayerInvestmentPanelView.Init(UserPlayerInvestment, PlayerInvestmentPanelView.InvestmentDetail.Sell, false);
    }

    public void OnSellButtonClick()
    {
      SoundManager.PlayButtonSell();
      EffectManager.MassiveCoinEffect();
      // Sells every lot held in a single call.
      UserService.SellPlayerInvestment(UserPlayerInvestment, UserPlayerInvestment.LotCount);
    }
  }
}
