/*
 * Runs the bottom menu bar: five buttons that each toggle a panel through ViewManager, highlight
 * themselves and advance the tutorial. Init clears all highlights and the overlay, then
 * SubscribeTutorial loads four tutorial records and watches their ActionType. Through those
 * subscriptions, UpdateTutorialBlock reruns on every change and hides or blocks buttons whose
 * tutorial step has not begun. A click that opens a panel also inits it, finishes one tutorial
 * step and starts the next; for example, the player button finishes PlayerSkillMenuButton and
 * starts PlayerSkillUpgrade.
 */
using UnityEngine;
using DG.Tweening;
using IXNETEC.Business;

namespace IXNETEC.Views
{
  /// <summary>
  /// Represents a game view.
  /// </summary>
  public class MenuButtonView : BaseView
  {
    /// <summary>
    /// Tutorial records fetched in SubscribeTutorial; UpdateTutorialBlock reads all four, so it
    /// cannot run before SubscribeTutorial has set them.
    /// </summary>
    public UserTutorial PlayerSkillMenuButton;
    public UserTutorial TraderMenuButton;
    public UserTutorial PlayerInvestmentMenuButton;
    public UserTutorial FinishDialog;
    
    public GameObject Content;
    
    public GameObject PlayerButtonHighlight;
    public GameObject TraderButtonHighlight;
    public GameObject PlayerInvestmentButtonHighlight;
    public GameObject DecorationButtonHighlight;
    public GameObject StoreButtonHighlight;
    public GameObject BgOverlay;
    
    public GameObject PlayerBlock;
    public GameObject TraderBlock;
    public GameObject PlayerInvestmentBlock;
    public GameObject DecorationBlock;
    public GameObject StoreBlock;
    
    public void Init()
    {
      ToggleHighlight(null);
      ToggleBgOverlay(false);
      
      SubscribeTutorial();
    }
    
    /// <summary>
    /// Records already at Finished are read but not watched; each live subscription is registered
    /// with AddDisposable so it belongs to this view's disposables.
    /// </summary>
    public void SubscribeTutorial()
    {
      PlayerSkillMenuButton = UserService.GetUserTutorial("PlayerSkillMenuButton");
      if (PlayerSkillMenuButton.ActionType != "Finished")
      {
        AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(PlayerSkillMenuButton, () => PlayerSkillMenuButton.ActionType, UpdateTutorialBlock));
      }
      
      //trader
      TraderMenuButton = UserService.GetUserTutorial("TraderMenuButton");
      if (TraderMenuButton.ActionType != "Finished")
      {
        AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(TraderMenuButton, () => TraderMenuButton.ActionType, UpdateTutorialBlock));
      }
      
      //playerinvestment
      PlayerInvestmentMenuButton = UserService.GetUserTutorial("PlayerInvestmentMenuButton");
      if (PlayerInvestmentMenuButton.ActionType != "Finished")
      {
        AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(PlayerInvestmentMenuButton, () => PlayerInvestmentMenuButton.ActionType, UpdateTutorialBlock));
      }

      FinishDialog = UserService.GetUserTutorial("FinishDialog");
      if (FinishDialog.ActionType != "Finished")
      {
        AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(FinishDialog, () => FinishDialog.ActionType, UpdateTutorialBlock));
      }
      
      // Run once directly so the blocks match the current states even when every record is already
      // Finished and nothing was subscribed.
      UpdateTutorialBlock();
    }
    
    public void UpdateTutorialBlock()
    {
      // While the first tutorial step is still None, the whole menu is scaled to zero rather than
      // deactivated.
      Content.transform.localScale = PlayerSkillMenuButton.ActionType == "None" ? Vector3.zero : Vector3.one;
      
      PlayerBlock.SetActive(PlayerSkillMenuButton.ActionType == "None");
      TraderBlock.SetActive(TraderMenuButton.ActionType == "None");
      PlayerInvestmentBlock.SetActive(PlayerInvestmentMenuButton.ActionType == "None");
      // Decoration and store stay blocked until the FinishDialog step is Finished, not merely
      // started.
      DecorationBlock.SetActive(FinishDialog.ActionType != "Finished");
      StoreBlock.SetActive(FinishDialog.ActionType != "Finished");
    }
    
    public void OnPlayerButtonClick()
    {
      // Sound, panel Init and tutorial steps run only when ToggleShow returns true; the highlight
      // call below runs either way.
      if (ViewManager.ToggleShow(ViewManager.PlayerSkillMenuPanelView))
      {
        SoundManager.PlayButtonGeneral();
        ViewManager.PlayerSkillMenuPanelView.Init();
        
        UserService.CheckFinishTutorial("PlayerSkillMenuButton");
        UserService.CheckStartTutorial("PlayerSkillUpgrade");
      }
      
      ToggleHighlight(PlayerButtonHighlight);
    }
    
    public void OnTraderButtonClick()
    {
      // Trader clicks are ignored while CloseTraderCollectionPanel is finished but
      // BuyRecommendButton is not; in that window nothing happens, not even a highlight change.
      if (UserService.IsTutorialFinished("CloseTraderCollectionPanel") && !UserService.IsTutorialFinished("BuyRecommendButton"))
        return;
      
      if (ViewManager.ToggleShow(ViewManager.TraderMenuPanelView))
      {
        SoundManager.PlayButtonGeneral();
        ViewManager.TraderMenuPanelView.Init();
        
        UserService.CheckFinishTutorial("TraderMenuButton");
        UserService.CheckStartTutorial("HireTraderButton");
      }
      
      ToggleHighlight(TraderButtonHighlight);
    }
    
    public void OnPlayerInvestmentButtonClick()
    {
      if (ViewManager.ToggleShow(ViewManager.PlayerInvestmentMenuPanelView))
      {
        SoundManager.PlayButtonGeneral();
        ViewManager.PlayerInvestmentMenuPanelView.Init();
        
        UserService.CheckFinishTutorial("PlayerInvestmentMenuButton");
        UserService.CheckStartTutorial("BuyPlayerInvestmentButton");
      }
      
      ToggleHighlight(PlayerInvestmentButtonHighlight);
    }
    
    public void OnDecorationButtonClick()
    {
      if (ViewManager.ToggleShow(ViewManager.DecorationMenuPanelView))
      {
        SoundManager.PlayButtonGeneral();
        ViewManager.DecorationMenuPanelView.Init();
      }
      
      ToggleHighlight(DecorationButtonHighlight);
    }
    
    public void OnStoreButtonClick()
    {
      if (ViewManager.ToggleShow(ViewManager.StorePanelView))
      {
        SoundManager.PlayButtonGeneral();
        ViewManager.StorePanelView.Init();
      }
      
      ToggleHighlight(StoreButtonHighlight);
    }
    
    /// <summary>
    /// Turns on only the highlight equal to the argument, so null or any other object turns all
    /// five off; whether an argument was given is passed to the HUD's buff text positioning.
    /// </summary>
    public void ToggleHighlight(GameObject highlight = null)
    {
      PlayerButtonHighlight.SetActive(highlight == PlayerButtonHighlight);
      TraderButtonHighlight.SetActive(highlight == TraderButtonHighlight);
      PlayerInvestmentButtonHighlight.SetActive(highlight == PlayerInvestmentButtonHighlight);
      DecorationButtonHighlight.SetActive(highlight == DecorationButtonHighlight);
      StoreButtonHighlight.SetActive(highlight == StoreButtonHighlight);
      
      ViewManager.HUDView.UpdateBuffTextPosition(highlight != null);
    }
    
    public void ToggleBgOverlay(bool flag)
    {
      BgOverlay.SetActive(flag);
    }
  }
}
