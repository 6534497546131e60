/*
 * Shows the player's owned investments as a scrolling list of element views, keeps that list in
 * step with UserService.OwnedPlayerInvestmentList, and shows their total value. The first Init
 * builds the element list. Later calls reconcile it instead, and every call subscribes
 * OnOwnedPlayerInvestmentListChanged, which adds or destroys element views as the collection
 * changes and then refreshes the total. Close strips each element's disposables, and the reconcile
 * path of the next Init calls Resubscribe on the elements that remain. Init also plays a short
 * entry animation on three icons and enables scrolling one second later, once the buy tutorial is
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melsatra;
using IXNETEC.Business;

namespace IXNETEC.Views
{
    public class PlayerInvestmentMenuPanelView : BaseBottomPanelView
    {
        public LayoutGroup PlayerInvestmentElementGrid;
        public GameObject PlayerInvestmentElementPrefab;
        public Text TotalValueText;

        public Image InvestmentIcon1;
        public Image InvestmentIcon2;
        public Image InvestmentIcon3;

        public Image TextSprite;
        public Text TextTitle;

        /// <summary>
        /// Element views in creation order, one per owned investment. Each keeps its
        /// UserPlayerInvestment, which is how views are matched back to collection items.
        /// </summary>
        public List<PlayerInvestmentElementView> List = new List<PlayerInvestmentElementView>();

        private ToggleScrollRect _scrollRect;

        /// <summary>
        /// Set by the first Init. Later calls take the reconcile path instead of rebuilding, so
        /// views created the first time are reused when the panel reopens.
        /// </summary>
        private bool _inited = false;

        public ObservableCollection<UserPlayerInvestment> OwnedPlayerInvestmentList { get; set; }

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;
                OwnedPlayerInvestmentList = UserService.OwnedPlayerInvestmentList;

                // Builds one element view per owned investment, parented under the grid in
                // collection order.
                List = OwnedPlayerInvestmentList.Select(x => CreateElementView(x)).ToList();

                _scrollRect = GetComponentInChildren<ToggleScrollRect>();
            }
            else
            {
                //Check delete for lotcount == 0
                foreach (var element in new List<PlayerInvestmentElementView>(List.Where(x => x.UserPlayerInvestment.LotCount == 0)))
                {
                    // The filtered elements are copied into a new list first, because removing
                    // from List while the lazy Where still enumerates it would throw. Elements
                    // with zero lots are dropped and their objects destroyed.
                    List.Remove(element);
                    Destroy(element.gameObject);
                }
                //Check refresh
                foreach (var element in List)
                {
                    // Puts back the subscriptions that Close removed from each surviving element.
                    element.Resubscribe();
                }
                //Check remain
                foreach (var ownedPlayerInvestment in UserService.OwnedPlayerInvestmentList)
                {
                    // if element is not exist then add
                    if (!List.Any(x => x.UserPlayerInvestment.PlayerInvestment.PlayerInvestmentId == ownedPlayerInvestment.PlayerInvestment.PlayerInvestmentId))
                    {
                        // Adds a view for any owned investment that has none yet, compared by
                        // PlayerInvestmentId. An example is an investment bought while this panel
                        // was closed.
                        List.Add(CreateElementView(ownedPlayerInvestment));
                    }
                }
            }

            // Runs on every Init, first call or not. The subscription is registered through
            // AddDisposable, so it lives with this panel's disposables.
            AddDisposable(CollectionWeakSubscription.Subscribe(OwnedPlayerInvestmentList, OnOwnedPlayerInvestmentListChanged));
            RefreshTotalValue();

            AnimatedBuyInvestmentButton();

            var layoutRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Scrolls the list back to the top each time the panel is initialised.
            layoutRect.anchoredPosition = new Vector2(layoutRect.anchoredPosition.x, 0f);


            // The scroll state is decided one second later. The method is called by its name as a
            // string, so renaming UpdateEnableScrollRect breaks this call without a compile error.
            Invoke("UpdateEnableScrollRect", 1f);

            UpdateTranslateText();
        }



        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            UpdateTitle();
            for (int i=0, count=List.Count;i<count;i++)
            {
                List[i].UpdateTranslateText();
            }
        }

        void UpdateTitle()
        {
            TextTitle.gameObject.SetActive(!UserService.IsEnglish());
            TextSprite.gameObject.SetActive(UserService.IsEnglish());

        }

        public void UpdateEnableScrollRect()
        {
            // Scrolling stays off until the BuyPlayerInvestmentButton tutorial is finished.
            // OnBuyPlayerInvestmentButtonClick finishes that tutorial and then calls this method,
            // so scrolling turns on at once.
            _scrollRect.enabled = UserService.IsTutorialFinished("BuyPlayerInvestmentButton");
        }

        /// <summary>
        /// Picks a random Stock, Artifact and Bond icon. Each icon is moved 50 units down, and the
        /// outer two also 6 units sideways. Each then tweens back over 0.2 seconds, with delays of
        /// 0, 0.1 and 0.2 seconds. The target is computed from the already moved position, so it
        /// equals the start: a y of 10 becomes -40 and tweens to -40 + 50 = 10.
        /// </summary>
        private void AnimatedBuyInvestmentButton()
        {
            var stockInvestment = UserService.GetRandomPlayerInvestment("Stock");
            var artifactInvestment = UserService.GetRandomPlayerInvestment("Artifact");
            var bondInvestment = UserService.GetRandomPlayerInvestment("Bond");
            InvestmentIcon2.sprite = ViewManager.IconAtlas.GetSprite(stockInvestment.Icon);
            InvestmentIcon1.sprite = ViewManager.IconAtlas.GetSprite(artifactInvestment.Icon);
            InvestmentIcon3.sprite = ViewManager.IconAtlas.GetSprite(bondInvestment.Icon);
            InvestmentIcon2.rectTransform.anchoredPosition = new Vector2(InvestmentIcon2.rectTransform.anchoredPosition.x, InvestmentIcon2.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon2.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon2.rectTransform.anchoredPosition.x, InvestmentIcon2.rectTransform.anchoredPosition.y + 50), 0.2f);

            InvestmentIcon1.rectTransform.anchoredPosition = new Vector2(InvestmentIcon1.rectTransform.anchoredPosition.x + 6, InvestmentIcon1.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon1.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon1.rectTransform.anchoredPosition.x - 6, InvestmentIcon1.rectTransform.anchoredPosition.y + 50), 0.2f).SetDelay(0.1f);

            InvestmentIcon3.rectTransform.anchoredPosition = new Vector2(InvestmentIcon3.rectTransform.anchoredPosition.x - 6, InvestmentIcon3.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon3.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon3.rectTransform.anchoredPosition.x + 6, InvestmentIcon3.rectTransform.anchoredPosition.y + 50), 0.2f).SetDelay(0.2f);
        }

        public PlayerInvestmentElementView CreateElementView(UserPlayerInvestment userPlayerInvestment)
        {
            var view = Instantiate(PlayerInvestmentElementPrefab);
            view.transform.SetParent(PlayerInvestmentElementGrid.transform);
            // SetParent without a second argument keeps the world scale, so the local scale is
            // reset to one to stop the grid's scale distorting the element.
            view.transform.localScale = Vector3.one;

            var element = view.GetComponent<PlayerInvestmentElementView>();
            element.Init(userPlayerInvestment);
            return element;
        }

        /// <summary>
        /// Only Add and Remove change the views. Any other action, such as Reset or Replace, just
        /// refreshes the total.
        /// </summary>
        public void OnOwnedPlayerInvestmentListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            var ownedPlayerInvestment = (UserPlayerInvestment)e.NewItems[i];

                            List.Add(CreateElementView(ownedPlayerInvestment));
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var ownedPlayerInvestment in e.OldItems.Cast<UserPlayerInvestment>())
                        {
                            // if collection don't have element anymore
                            var element = List.FirstOrDefault(x => x.UserPlayerInvestment.InvestmentId == ownedPlayerInvestment.InvestmentId);
                            // Views are matched by InvestmentId here. When no view matches, the
                            // removal is only logged and the list is left unchanged.
                            if (element != null)
                            {
                                List.Remove(element);
                                // Disposes the element's subscriptions before its object is
                                // destroyed.
                                element.Dispose();
                                Destroy(element.gameObject);
                            }
                            else
                            {
                                Debug.Log("investment " + ownedPlayerInvestment.PlayerInvestment.InvestmentName + " can't be removed in player investments.");
                            }
                        }
                        break;
                    }
            }
            RefreshTotalValue();
        }

        public void RefreshTotalValue()
        {
            // The total is read from UserService, not summed from the element views, and is
            // shortened for display.
            TotalValueText.text = Converters.ShortenNumberText(UserService.GetTotalPlayerInvestmentValue());
        }

        public void OnBuyPlayerInvestmentButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.CheckFinishTutorial("BuyPlayerInvestmentButton");
            UserService.CheckStartTutorial("PlayerInvestmentDetail");

            ViewManager.BuyPlayerInvestmentPanelView.Show();
            ViewManager.BuyPlayerInvestmentPanelView.Init();

            UpdateEnableScrollRect();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight(null);
        }

        /// <summary>
        /// Only each element's disposables are cleared. The views stay in List for the next Init to
        /// reconcile.
        /// </summary>
        public override void Close(bool transition = true)
        {
            foreach (var element in List)
            {
                element.ClearDisposables();
            }
            base.Close(transition);
        }
    }
}
