/*
 * Shows a tabbed panel for the Stock, Bond and Artifact investment categories, each with a list of
 * element views, plus a card for the skill tied to the selected tab that the user can level up.
 * Init builds the three lists once from the user's investments and then selects a tab.
 * ToggleSelectType moves element subscriptions from the old tab's list to the new one, picks the
 * skill, restyles the tabs and subscribes to the skill's level so OnLevelChanged redraws the card.
 * A coroutine polls every 0.2 seconds to refresh the upgrade button, element backgrounds and
 * unlock notices. Nearly every method branches on _selectedType, and Close drops the selected
 * list's subscriptions.
 */
using Melsatra;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using System;

namespace IXNETEC.Views {
  public class BuyPlayerInvestmentPanelView: BasePanelView {
    /// <summary>
    /// Sprite names for the front (selected) and back tab images, looked up in the UI atlas by
    /// ToggleSelectType.
    /// </summary>
    const string SelectedTab = "tab_panel";
    const string BackTab = "tab_panel_back";
    public UserSkill UserSkill;
    public List<BuyPlayerInvestmentElementView> StockList = new List<BuyPlayerInvestmentElementView>();
    public List<BuyPlayerInvestmentElementView> BondList = new List<BuyPlayerInvestmentElementView>();
    public List<BuyPlayerInvestmentElementView> ArtifactList = new List<BuyPlayerInvestmentElementView>();
    /// <summary>
    /// Empty until the first ToggleSelectType, which tells that method there is no previous tab
    /// whose element subscriptions need clearing; later Init calls reselect the tab stored here.
    /// </summary>
    string _selectedType = string.Empty;
    ToggleScrollRect _scrollRect;
    public Image SkillIcon;
    public Image SkillBanner;
    public Image SkillBackground;
    public Text SkillNameText;
    public Text SkillLevelText;
    public Text SkillDescriptionText;
    public Button UpgradeButton;
    public Text UpgradeText;
    public Image UpgradeBg;
    public Text UpgradeCoinText;
    public GameObject LockedContainer;
    public GameObject StockScroll;
    public GameObject BondScroll;
    public GameObject ArtifactScroll;
    public LayoutGroup StockInvestmentElementGrid;
    public LayoutGroup BondInvestmentElementGrid;
    public LayoutGroup ArtifactInvestmentElementGrid;
    public GameObject BuyPlayerInvestmentElementPrefab;
    public Button StockButton;
    public Button BondButton;
    public Button ArtifactButton;
    public Image StockTab;
    public Image BondTab;
    public Image ArtifactTab;
    public GameObject StockNotice;
    public GameObject BondNotice;
    public GameObject ArtifactNotice;
    public Text StockText;
    public Text BondText;
    public Text ArtifactText;
    /// <summary>
    /// Latest CanUnlockPlayerInvestment result per category, recomputed on every poll of
    /// UpdateInfo.
    /// </summary>
    bool _showStockNotice = false;
    bool _showBondNotice = false;
    bool _showArtifactNotice = false;
    /// <summary>
    /// Makes later Init calls reuse the existing element views instead of instantiating a second
    /// set.
    /// </summary>
    bool _inited = false;
    /// <summary>
    /// The first call splits UserPlayerInvestmentList by InvestmentType into three lists of new
    /// element views and opens the Stock tab; an investment with any other type gets no view. Later
    /// calls reselect the stored tab, which resubscribes its elements after Close cleared them.
    /// Every call starts another UpdateInfo coroutine and schedules the scroll rect check.
    /// </summary>
    public void Init() {
      if (!_inited) {
        _inited = true;
        StockList =
          (from x in UserService.UserPlayerInvestmentList
            where x.PlayerInvestment.InvestmentType == "Stock"
            select x).Select(x => CreateElementView(x)).ToList();
        BondList =
          (from x in UserService.UserPlayerInvestmentList
            where x.PlayerInvestment.InvestmentType == "Bond"
            select x).Select(x => CreateElementView(x)).ToList();
        ArtifactList =
          (from x in UserService.UserPlayerInvestmentList
            where x.PlayerInvestment.InvestmentType == "Artifact"
            select x).Select(x => CreateElementView(x)).ToList();
        ToggleSelectType("Stock");
        _scrollRect = GetComponentInChildren<ToggleScrollRect>();
      } else {
        // Reselecting the same type clears and then resubscribes its elements and rebinds the
        // skill-level subscription.
        ToggleSelectType(_selectedType);
      }

      // Called by name after one second: the scroll rect is only enabled once the
      // "PlayerInvestmentDetail" tutorial is finished. Renaming UpdateEnableScrollRect breaks this
      // string.
      Invoke("UpdateEnableScrollRect", 1f);
      StartCoroutine(UpdateInfo());
      UpdateTranslateText();
    }

    /// <summary>
    /// Refreshes element texts in all three lists, not only the visible one, so hidden tabs are
    /// already current when selected.
    /// </summary>
    public override void UpdateTranslateText() {
      base.UpdateTranslateText();

      var count = StockList.Count;
      for (int i = 0; i < count; i++) {
        StockList[i].UpdateTranslateText();
      }

      count = BondList.Count;
      for (int i = 0; i < count; i++) {
        BondList[i].UpdateTranslateText();
      }

      count = ArtifactList.Count;
      for (int i = 0; i < count; i++) {
        ArtifactList[i].UpdateTranslateText();
      }

      // UserSkill stays null until a tab has been selected, and OnLevelChanged reads its
      // properties.
      if (UserSkill != null) {
        OnLevelChanged();
      }
    }

    /// <summary>
    /// Runs until Unity stops the coroutine, for example when the panel's GameObject is deactivated
    /// or destroyed.
    /// </summary>
    IEnumerator UpdateInfo() {
      while (true) {
        UpdateShowUpgradeButton();
        UpdateButtonBackground();

        _showStockNotice = UserService.CanUnlockPlayerInvestment("Stock");
        _showBondNotice = UserService.CanUnlockPlayerInvestment("Bond");
        _showArtifactNotice = UserService.CanUnlockPlayerInvestment("Artifact");

        // SetActive is called only when the state differs, so an unchanged notice is not toggled
        // on every 0.2-second tick.
        if (StockNotice.activeSelf != _showStockNotice) {
          StockNotice.SetActive(_showStockNotice);
        }
        if (BondNotice.activeSelf != _showBondNotice) {
          BondNotice.SetActive(_showBondNotice);
        }
        if (ArtifactNotice.activeSelf != _showArtifactNotice) {
          ArtifactNotice.SetActive(_showArtifactNotice);
        }

        yield return new WaitForSeconds(0.2f);
      }
    }

    public void UpdateEnableScrollRect() {
      _scrollRect.enabled = UserService.IsTutorialFinished("PlayerInvestmentDetail");
    }

    /// <summary>
    /// Places the new view in the grid for its investment type. An unrecognised type leaves it
    /// unparented.
    /// </summary>
    public BuyPlayerInvestmentElementView CreateElementView(UserPlayerInvestment userPlayerInvestment) {
      var go = GameObject.Instantiate(BuyPlayerInvestmentElementPrefab);
      switch (userPlayerInvestment.PlayerInvestment.InvestmentType) {
        case "Stock":
          go.transform.SetParent(StockInvestmentElementGrid.transform);
          break;
        case "Bond":
          go.transform.SetParent(BondInvestmentElementGrid.transform);
          break;
        case "Artifact":
          go.transform.SetParent(ArtifactInvestmentElementGrid.transform);
          break;
      }
      // SetParent keeps the world transform by default, so the local scale can come out distorted
      // by the parent canvas; it is reset to 1.
      go.transform.localScale = Vector3.one;
      var view = go.GetComponent<BuyPlayerInvestmentElementView>();
      view.Init(userPlayerInvestment);
      return view;
    }

    /// <summary>
    /// The upgrade button shows only when at least one investment in the selected tab is unlocked
    /// and the skill has a next level. The locked container shows when none is unlocked. Example:
    /// all bonds locked gives the locked container and no button; one bond unlocked with the skill
    /// at max level hides both.
    /// </summary>
    public void UpdateShowUpgradeButton() {
      bool showUpgrade = false;
      switch (_selectedType) {
        case "Stock":
          showUpgrade = StockList.Any(x => x.UserPlayerInvestment.Unlocked);
          break;
        case "Bond":
          showUpgrade = BondList.Any(x => x.UserPlayerInvestment.Unlocked);
          break;
        case "Artifact":
          showUpgrade = ArtifactList.Any(x => x.UserPlayerInvestment.Unlocked);
          break;
      }
      // UserSkill must already be set by ToggleSelectType.
      UpgradeButton.gameObject.SetActive(showUpgrade && UserSkill.NextSkillUpgrade != null);
      LockedContainer.SetActive(!showUpgrade);
    }

    /// <summary>
    /// Only the selected tab's elements are refreshed, because the other lists are hidden.
    /// </summary>
    public void UpdateButtonBackground() {
      if (_selectedType == "Stock") {
        foreach (var item in StockList) {
          item.UpdateButtonBackground();
        }
      }
      if (_selectedType == "Bond") {
        foreach (var item in BondList) {
          item.UpdateButtonBackground();
        }
      }
      if (_selectedType == "Artifact") {
        foreach (var item in ArtifactList) {
          item.UpdateButtonBackground();
        }
      }
      UpdateUpgradeButton();
    }

    /// <summary>
    /// Sprite names come from the lowercased tab type, e.g. "Bond" gives "icon_license_bond",
    /// "panel_banner_bond" and "panel_bond_bg".
    /// </summary>
    public void OnLevelChanged() {
      SkillIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_license_" + _selectedType.ToLower());
      SkillBanner.sprite = ViewManager.UIAtlas.GetSprite("panel_banner_" + _selectedType.ToLower());
      SkillBackground.sprite = ViewManager.UIAtlas.GetSprite("panel_" + _selectedType.ToLower() + "_bg");

      SkillNameText.text = UserService.GetTranslatedMessage(UserSkill.Skill.Name);
      var levelUpDescription = UserService.GetTranslatedMessage("Level up to increase the maximum number of shares you can buy");
      var levelDescription = UserService.GetTranslatedMessage("LV");
      var maxDescription = UserService.GetTranslatedMessage("Max");
      // Three cases: level 0 shows the level-up hint, a level with a next upgrade shows e.g. "LV
      // 3", and a skill with no next upgrade shows "LV Max".
      SkillLevelText.text = UserSkill.Level == 0 ? string.Format("<color=white>{0}</color>", levelUpDescription) : UserSkill.NextSkillUpgrade != null ? "<color=white>" + UserService.GetTranslatedMessage("LV") + "</color> " + UserSkill.Level.ToString() : string.Format("<color=white>{0}</color> {1}", new object[2] { levelDescription, maxDescription });
      // The translated template gets "%<color=white> " as its {0} and is closed with "</color>",
      // so an Amount of 5 gives "+5" followed by that coloured text.
      var percentDescription = string.Format(UserService.GetTranslatedMessage("{0} of max stock shares"), "%<color=white> ") + "</color>";
      // With no current upgrade the amount falls back to 0, but the text is hidden at level 0 by
      // the next line anyway.
      SkillDescriptionText.text = "+" + (UserSkill.CurrentSkillUpgrade != null ? UserSkill.CurrentSkillUpgrade.Amount : 0f).ToString() + percentDescription;
      SkillDescriptionText.gameObject.SetActive(UserSkill.Level > 0);
      // Empty at max level, when there is no next cost to show.
      UpgradeCoinText.text = UserSkill.NextSkillUpgrade != null ? Converters.ShortenNumberText(UserSkill.NextSkillUpgrade.CurrencyCost) : string.Empty;

      UpdateShowUpgradeButton();
      UpdateUpgradeButton();
    }

    /// <summary>
    /// The button is blue with plain text when the next upgrade is affordable, and grey with grey
    /// text when it is not. At max level nothing is changed, since UpdateShowUpgradeButton has
    /// already hidden the button.
    /// </summary>
    public void UpdateUpgradeButton() {
      if (UserSkill.NextSkillUpgrade != null) {
        var upgradeDescText = UserService.GetTranslatedMessage("Level up");
        UpgradeText.text = UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost) ? upgradeDescText : "<color=#666666>" + upgradeDescText + "</color>";
        UpgradeBg.sprite = UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost) ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
      }
    }

    public void OnStockButtonClick() {
      SoundManager.PlayButtonGeneral();
      ToggleSelectType("Stock");
    }

    public void OnBondButtonClick() {
      SoundManager.PlayButtonGeneral();
      ToggleSelectType("Bond");
    }

    public void OnArtifactButtonClick() {
      SoundManager.PlayButtonGeneral();
      ToggleSelectType("Artifact");
    }

    /// <summary>
    /// The order matters. ClearDisposables drops the previous skill-level subscription. The old
    /// tab's elements are cleared while _selectedType still names the old tab, and the field is
    /// only then reassigned before resubscribing. ElementUpdateDisposables branches on the field,
    /// so moving the assignment earlier would clear and resubscribe the same list.
    /// </summary>
    void ToggleSelectType(string selectType) {
      ClearDisposables();
      if (!string.IsNullOrEmpty(_selectedType)) {
        ElementUpdateDisposables(_selectedType, true);
      }
      _selectedType = selectType;
      ElementUpdateDisposables(_selectedType, false);

      StockScroll.SetActive(_selectedType == "Stock");
      BondScroll.SetActive(_selectedType == "Bond");
      ArtifactScroll.SetActive(_selectedType == "Artifact");

      var stockText = UserService.GetTranslatedMessage("Stock");
      var bondText = UserService.GetTranslatedMessage("Bond");
      var artifactText = UserService.GetTranslatedMessage("Artifact");

      // Each case picks the tab's skill by its numeric id, sets sibling order, swaps the tab
      // sprites and wraps only the unselected labels in white colour tags. An unrecognised type
      // leaves UserSkill unchanged.
      switch (_selectedType) {
        case "Stock":
          UserSkill = UserService.GetUserSkill(102);
          // In Unity UI the last sibling draws on top, so the selected tab overlaps the two moved
          // to the front of the order.
          StockButton.transform.SetAsLastSibling();
          BondButton.transform.SetAsFirstSibling();
          ArtifactButton.transform.SetAsFirstSibling();

          StockTab.sprite = ViewManager.UIAtlas.GetSprite(SelectedTab);
          BondTab.sprite = ViewManager.UIAtlas.GetSprite(BackTab);
          ArtifactTab.sprite = ViewManager.UIAtlas.GetSprite(BackTab);

          StockText.text = stockText;
          BondText.text = "<color=white>" + bondText + "</color>";
          ArtifactText.text = "<color=white>" + artifactText + "</color>";
          break;
        case "Bond":
          UserSkill = UserService.GetUserSkill(104);
          StockButton.transform.SetAsFirstSibling();
          BondButton.transform.SetAsLastSibling();
          ArtifactButton.transform.SetAsFirstSibling();

          StockTab.sprite = ViewManager.UIAtlas.GetSprite(BackTab);
          BondTab.sprite = ViewManager.UIAtlas.GetSprite(SelectedTab);
          ArtifactTab.sprite = ViewManager.UIAtlas.GetSprite(BackTab);

          StockText.text = "<color=white>" + stockText + "</color>";
          BondText.text = bondText;
          ArtifactText.text = "<color=white>" + artifactText + "</color>";
          break;
        case "Artifact":
          UserSkill = UserService.GetUserSkill(103);
          StockButton.transform.SetAsFirstSibling();
          BondButton.transform.SetAsFirstSibling();
          ArtifactButton.transform.SetAsLastSibling();

          StockTab.sprite = ViewManager.UIAtlas.GetSprite(BackTab);
          BondTab.sprite = ViewManager.UIAtlas.GetSprite(BackTab);
          ArtifactTab.sprite = ViewManager.UIAtlas.GetSprite(SelectedTab);

          StockText.text = "<color=white>" + stockText + "</color>";
          BondText.text = "<color=white>" + bondText + "</color>";
          ArtifactText.text = artifactText;
          break;
      }

      // The subscription is added to the panel's disposables, so the next toggle's
      // ClearDisposables removes it before the new skill is bound. The card is then drawn
      // immediately rather than waiting for a level change.
      AddDisposable(PropertyWeakSubscription.Subscribe<UserSkill, int>(UserSkill, () => UserSkill.Level, OnLevelChanged));
      OnLevelChanged();
      UpdateShowUpgradeButton();
    }

    public void OnCloseButtonClick() {
      SoundManager.PlayButtonGeneral();
      Close();
    }

    /// <summary>
    /// Affordability is checked again on click. NextSkillUpgrade is read without a null check, and
    /// the button is only shown while it exists. After a one-level upgrade, the selected tab's
    /// elements are told to refresh their lot counts.
    /// </summary>
    public void OnUpgradeButtonClick() {
      if (UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost)) {
        SoundManager.PlayButtonBuy();
        UserService.UpgradeUserSkill(UserSkill, 1);
        switch (_selectedType) {
          case "Stock":
            foreach (var item in StockList) {
              item.OnLotCountChanged();
            }
            break;
          case "Bond":
            foreach (var item in BondList) {
              item.OnLotCountChanged();
            }
            break;
          case "Artifact":
            foreach (var item in ArtifactList) {
              item.OnLotCountChanged();
            }
            break;
        }
      }
    }

    /// <summary>
    /// The list is chosen by _selectedType, so callers set that field to the intended tab before
    /// calling. clear=true drops each element's subscriptions; false resubscribes them.
    /// </summary>
    public void ElementUpdateDisposables(string selectType, bool clear = false) {
      if (clear) {
        switch (_selectedType) {
          case "Stock":
            foreach (var item in StockList) {
              item.ClearDisposables();
            }
            break;
          case "Bond":
            foreach (var item in BondList) {
              item.ClearDisposables();
            }
            break;
          case "Artifact":
            foreach (var item in ArtifactList) {
              item.ClearDisposables();
            }
            break;
        }
      } else {
        switch (_selectedType) {
          case "Stock":
            foreach (var item in StockList) {
              item.Resubscribe();
            }
            break;
          case "Bond":
            foreach (var item in BondList) {
              item.Resubscribe();
            }
            break;
          case "Artifact":
            foreach (var item in ArtifactList) {
              item.Resubscribe();
            }
            break;
        }
      }
    }

    /// <summary>
    /// While the "FinishDialog" tutorial is unfinished, closing this panel also closes every panel
    /// and checks whether that tutorial should start.
    /// </summary>
    public override void Close(bool transition = true) {
      ElementUpdateDisposables(_selectedType, true);
      base.Close(transition);
      if (!UserService.IsTutorialFinished("FinishDialog")) {
        ViewManager.CloseAllPanel();
        UserService.CheckStartTutorial("FinishDialog");
      }
    }
  }
}
