/*
 * Holds references to the UI and world views and coordinates them. It handles start-up order,
 * which bottom menu panel is open, the stack of shown panels used by the back button, the
 * background overlay, translations and trader sprite lookup. Start-up has two stages: Init
 * prepares the decoration view and schedules LoadOthers half a second later. LoadOthers sets up
 * the rest and destroys the panels the saved user data no longer needs. ToggleShow, ToggleClose,
 * CloseAllPanel and BackButtonClick track at most one bottom panel as open at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using IXNETEC.Services;
using IXNETEC.Models;
using IXNETEC.Views;

namespace IXNETEC.Managers
{
    public class ViewManager : MonoBehaviour
    {
        private UserService _UserService;
        /// <summary>
        /// Fetched from SC.Resolve on first read and cached in the field.
        /// </summary>
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }

                return _UserService;
            }
        }

        [Header("Atlas")]
        public Atlas UIAtlas;
        public Atlas IconAtlas;
        public Atlas MapAtlas;
        public Atlas OverlayAtlas;

        [Header("World Views")]
        public DecorationListView DecorationListView;
        public CharacterListView CharacterListView;
   
        [Header("UI Views")]
        public HUDView HUDView;
        public PlayerSkillMenuPanelView PlayerSkillMenuPanelView;
        public TraderMenuPanelView TraderMenuPanelView;
        public PlayerInvestmentMenuPanelView PlayerInvestmentMenuPanelView;
        public DecorationMenuPanelView DecorationMenuPanelView;
        public StorePanelView StorePanelView;
        public MenuButtonView MenuButtonView;
        public NewsMenuPanelView NewsMenuPanelView;
        public SettingPanelView SettingPanelView;
        public AchievementMenuPanelView AchievementMenuPanelView;
    
        public BuyPlayerInvestmentPanelView BuyPlayerInvestmentPanelView;
        public PlayerInvestmentPanelView PlayerInvestmentPanelView;
        public TraderCollectionPanelView TraderCollectionPanelView;
        public TraderDetailPanelView TraderDetailPanelView;
        public TraderInvestmentPanelView TraderInvestmentPanelView;
        public SwitchTraderMenuPanelView SwitchTraderMenuPanelView;
        public EarnTraderPanelView EarnTraderPanelView;
        public StoreProductBundlePanelView StoreProductBundlePanelView;
        public BuyDecorationPanelView BuyDecorationPanelView;
        public PolicePanelView PolicePanelView;
        public RecommendTraderPanelView RecommendTraderPanelView;
        public SwitchDecorationMenuPanelView SwitchDecorationMenuPanelView;
        public CurrencyStorePanelView CurrencyStorePanelView;
        public MailRewardPanelView MailRewardPanelView;
        public EarnCurrencyPanelView EarnCurrencyPanelView;
        public InitGamePanelView InitGamePanelView;
        public TrillionairePanelView TrillionairePanelView;
        public AlertPanelView AlertPanelView;
        public EarnTraderOverlayView EarnTraderOverlayView;
        public PoliceOverlayView PoliceOverlayView;
        public QuitGamePanelView QuitGamePanelView;
        public WhatsNewPanelView WhatsNewPanelView;
        public PlayerCustomPanelView PlayerCustomPanelView;

        [Header("Loading")]
        public GameObject LoadingScreen;
        public Text LoadingMessage;

        [Header("Tutorial")]
        public TutorialListView TutorialListView;

        [Header("Canvas")]
        public Canvas CanvasUI;

        /// <summary>
        /// The bottom panel currently open through ToggleShow, or null when none is.
        /// </summary>
        private BaseBottomPanelView _currentTogglePanel;

        /// <summary>
        /// Set by Init and read by LoadOthers to choose between showing and destroying the What's
        /// New panel.
        /// </summary>
        private bool _showWhatsNew = false;

        public void Init(bool showWhatsNew = false)
        {
            _showWhatsNew = showWhatsNew;

            DecorationListView.Init();

            // Invoke finds the method by its name string, so renaming LoadOthers without updating
            // this string stops the rest of start-up from running.
            Invoke("LoadOthers", 0.5f);
        }

        public void LoadOthers()
        {
            CharacterListView.Init();

            HUDView.Init();

            MenuButtonView.Init();

            TutorialListView.Init();

            // Stops coroutines on the first MonoBehaviour of the object that holds the
            // ImageAnimator before the loading screen is destroyed.
            LoadingScreen.GetComponentInChildren<ImageAnimator>().GetComponent<MonoBehaviour>().StopAllCoroutines();
            Destroy(LoadingScreen.gameObject);

            // In Unity, panels destroyed here compare equal to null afterwards, which is why
            // UpdateTranslation checks InitGamePanelView, TrillionairePanelView and
            // WhatsNewPanelView for null.
            if (UserService.UserData.Inited == true)
            {
                Destroy(InitGamePanelView.gameObject);
            }

            if(UserService.UserData.BecomeTrillionaire == true)
            {
                Destroy(TrillionairePanelView.gameObject);
            }

            if(_showWhatsNew == true)
            {
                WhatsNewPanelView.Show();
                WhatsNewPanelView.Init();

                // UpdateBgOverlay runs after Show so it sees the panel's new state.
                this.UpdateBgOverlay();
            }
            else
            {
                Destroy(WhatsNewPanelView.gameObject);
            }
        }

        /// <summary>
        /// Returns false and does nothing when the target is already open. Otherwise it closes the
        /// open panel, shows the target and records it, so at most one bottom panel is tracked as
        /// open.
        /// </summary>
        public bool ToggleShow(BaseBottomPanelView targetPanel)
        {
            if (_currentTogglePanel == targetPanel)
            {
                return false;
            }

            if (_currentTogglePanel != null)
            {
                _currentTogglePanel.Close();
            }

            targetPanel.Show();
            _currentTogglePanel = targetPanel;

            return true;
        }

        /// <summary>
        /// Does nothing unless the target is the tracked panel. After closing, the
        /// KatchingMomentButton tutorial starts only when it is neither finished nor started, a
        /// current skill upgrade exists and the action type is Idle.
        /// </summary>
        public void ToggleClose(BaseBottomPanelView targetPanel)
        {
            if (_currentTogglePanel == targetPanel)
            {
                _currentTogglePanel.Close();
                _currentTogglePanel = null;

                //if this is last button
                if(UserService.IsTutorialFinished("KatchingMomentButton") == false 
                    && UserService.IsTutorialStarted("KatchingMomentButton") == false
                    && UserService.KatchingMoment.CurrentSkillUpgrade != null
                    && UserService.KatchingMoment.ActionType == "Idle")
                {
                    UserService.CheckStartTutorial("KatchingMomentButton");
                }
            }
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only active components, so Close
        /// is called only on currently active panels of these five types.
        /// </summary>
        public void CloseNoticeButtonPanel()
        {
            foreach(BasePanelView bpv in CanvasUI.GetComponentsInChildren<BasePanelView>())
            {
                if(bpv is TraderInvestmentPanelView || bpv is BuyDecorationPanelView || bpv is RecommendTraderPanelView || bpv is PolicePanelView
                    || bpv is MailRewardPanelView)
                {
                    bpv.Close();
                }
            }
        }

        /// <summary>
        /// Closes the tracked bottom panel and clears the menu highlight, then calls Close on every
        /// active BasePanelView under the canvas and empties the back-button stack.
        /// </summary>
        public void CloseAllPanel()
        {
            if(_currentTogglePanel != null)
            {
                _currentTogglePanel.Close();

                _currentTogglePanel = null;

                MenuButtonView.ToggleHighlight(null);
            }

            foreach(BasePanelView bpv in CanvasUI.GetComponentsInChildren<BasePanelView>())
            {
                bpv.Close();
            }

            StackDisplayPanel.Clear();
        }

        /// <summary>
        /// The HUD and menu button overlays get the same flag. Call this after a panel is shown or
        /// closed so both overlays match the panels' state.
        /// </summary>
        public void UpdateBgOverlay()
        {
            //if any panel shown, display bg overlay
            bool anyPanelShown = CanvasUI.GetComponentsInChildren<BasePanelView>().Any(x => x.gameObject.activeSelf == true);

            HUDView.ToggleBgOverlay(anyPanelShown);
            MenuButtonView.ToggleBgOverlay(anyPanelShown);
        }

        /// <summary>
        /// Sprite names are built from the trader: TraderId 12 gives trader_12_head_front_3. The
        /// body lookups below use Trader.Body in place of the ID when it is non-empty, so Body "x"
        /// gives trader_x_stand_body_front_3.
        /// </summary>
        public Sprite GetHeadSprite(Trader trader)
        {
            return MapAtlas.GetSprite("trader_" + trader.TraderId.ToString() + "_head_front_3");
        }

        public Sprite GetBodySprite(Trader trader)
        {
            if (string.IsNullOrEmpty(trader.Body) == false)
            {
                return MapAtlas.GetSprite("trader_" + trader.Body + "_stand_body_front_3");
            }
            else
            {
                return MapAtlas.GetSprite("trader_" + trader.TraderId.ToString() + "_stand_body_front_3");
            }
        }

        public Sprite GetFailHeadSprite(Trader trader)
        {
            return MapAtlas.GetSprite("trader_" + trader.TraderId.ToString() + "_fail_head_front_1");
        }

        public Sprite GetFailBodySprite(Trader trader)
        {
            if (string.IsNullOrEmpty(trader.Body) == false)
            {
                return MapAtlas.GetSprite("trader_" + trader.Body + "_fail_body_front_1");
            }
            else
            {
                return MapAtlas.GetSprite("trader_" + trader.TraderId.ToString() + "_fail_body_front_1");
            }
        }

        //after sliding, disable unity event system to disallow any clicking
        public void EnableGraphicRaycaster(bool flag)
        {
            // Fails with an exception if CanvasUI has no GraphicRaycaster component.
            CanvasUI.GetComponent<GraphicRaycaster>().enabled = flag;
        }

        /// <summary>
        /// Must list every panel that shows translated text. The null checks skip panels that
        /// LoadOthers has destroyed.
        /// </summary>
        public void UpdateTranslation()
        {
            //update all panels translation
            HUDView.UpdateTranslateText();
            PlayerSkillMenuPanelView.UpdateTranslateText();
            TraderMenuPanelView.UpdateTranslateText();
            PlayerInvestmentMenuPanelView.UpdateTranslateText();
            DecorationMenuPanelView.UpdateTranslateText();
            StorePanelView.UpdateTranslateText();
            NewsMenuPanelView.UpdateTranslateText();
            SettingPanelView.UpdateTranslateText();
            AchievementMenuPanelView.UpdateTranslateText();
            BuyPlayerInvestmentPanelView.UpdateTranslateText();
            PlayerInvestmentPanelView.UpdateTranslateText();
            TraderCollectionPanelView.UpdateTranslateText();
            TraderInvestmentPanelView.UpdateTranslateText();
            SwitchTraderMenuPanelView.UpdateTranslateText();
            EarnTraderPanelView.UpdateTranslateText();
            RecommendTraderPanelView.UpdateTranslateText();
            SwitchDecorationMenuPanelView.UpdateTranslateText();
            MailRewardPanelView.UpdateTranslateText();
            EarnCurrencyPanelView.UpdateTranslateText();
            if (InitGamePanelView != null)
                InitGamePanelView.UpdateTranslateText();
            if (TrillionairePanelView != null)
                TrillionairePanelView.UpdateTranslateText();
            AlertPanelView.UpdateTranslateText();
            EarnTraderOverlayView.UpdateTranslateText();
            QuitGamePanelView.UpdateTranslateText();
            if (WhatsNewPanelView != null)
                WhatsNewPanelView.UpdateTranslateText();
            PlayerCustomPanelView.UpdateTranslateText();
        }

        /// <summary>
        /// Panels in the order they were shown, with the most recent last; BackButtonClick works on
        /// the last entry. The list is created on first access.
        /// </summary>
        private List<BasePanelView> _stackDisplayPanel;

        private List<BasePanelView> StackDisplayPanel
        {
            get
            {
                if(_stackDisplayPanel == null)
                {
                    _stackDisplayPanel = new List<BasePanelView>();
                }

                return _stackDisplayPanel;
            }
        }

        /// <summary>
        /// Appends without checking for duplicates. List.Remove removes only the first match, so a
        /// panel added twice needs two removals.
        /// </summary>
        public void AddShowPanelToStack(BasePanelView bpv)
        {
            StackDisplayPanel.Add(bpv);
        }

        public void RemoveShowPanelInStack(BasePanelView bpv)
        {
            StackDisplayPanel.Remove(bpv);
        }

        /// <summary>
        /// The back button is handled in this order. While any tutorial child exists, back only
        /// closes the quit panel, and only if it is on top. Otherwise the top stacked panel is
        /// closed, unless it is the init game panel or the earn trader overlay, which ignore back.
        /// With an empty stack the open bottom panel is closed. With nothing open, the quit panel
        /// is shown with refreshed text.
        /// </summary>
        public void BackButtonClick()
        {
             if(TutorialListView.transform.childCount > 0)
            {
                if(StackDisplayPanel.Count > 0 && StackDisplayPanel[StackDisplayPanel.Count - 1] == QuitGamePanelView)
                {
                    StackDisplayPanel[StackDisplayPanel.Count - 1].Close();
                }

                return;
            }

            if(StackDisplayPanel.Count > 0)
            {
                int i = StackDisplayPanel.Count - 1;

                if(StackDisplayPanel[i] != InitGamePanelView && StackDisplayPanel[i] != EarnTraderOverlayView)
                {
                    StackDisplayPanel[i].Close();
                }
            }
            else if(_currentTogglePanel != null)
            {
                _currentTogglePanel.Close();

                _currentTogglePanel = null;

                MenuButtonView.ToggleHighlight(null);
            }
            else
            {
                QuitGamePanelView.UpdateTranslateText();
                QuitGamePanelView.Show();
            }
        }
    }
}
