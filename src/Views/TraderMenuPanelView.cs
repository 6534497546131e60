/*
 * Drives the bottom panel that lists the player's trader spots. The first Init builds one
 * TraderElementView per spot and keeps them in List. Later calls to Init only resubscribe those
 * same views, because Close clears their subscriptions. Each Init also refreshes the owned-trader
 * count and plays an intro tween of three distinct random premium traders. It then resets the list
 * to the top, checks tutorial state to decide whether scrolling is allowed, and starts a coroutine
 * that keeps refreshing every element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class TraderMenuPanelView : BaseBottomPanelView
    {
        /// <summary>
        /// List is built from this only once, on the first Init, so the element views match the
        /// spots that existed at that moment.
        /// </summary>
        public List<UserTraderSpot> UserTraderSpotList { get; set; }
        public LayoutGroup TraderElementGrid;
        public GameObject TraderElementPrefab;
        public Text TraderCountText;
        public RectTransform TraderContainer1;
        public RectTransform TraderContainer2;
        public RectTransform TraderContainer3;
        public Image head1;
        public Image head2;
        public Image head3;
        public Image body1;
        public Image body2;
        public Image body3;
        public Image TextSprite;
        public Text TextTitle;
        /// <summary>
        /// Holds one view per spot, in UserTraderSpotList order; element views are created only
        /// during the first Init.
        /// </summary>
        public List<TraderElementView> List = new List<TraderElementView>();
        private ToggleScrollRect _scrollRect;

        /// <summary>
        /// Guards the one-time build in Init and stays true afterwards.
        /// </summary>
        private bool _inited;

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;
                UserTraderSpotList = UserService.UserTraderSpotList;
                // ToList forces CreateElementView to run right away, instantiating one prefab
                // under the grid for each spot.
                List = UserTraderSpotList.Select(x => CreateElementView(x)).ToList();
                _scrollRect = GetComponentInChildren<ToggleScrollRect>();
            }
            else
            {
                // Close cleared each element's disposables, so a reopened panel must resubscribe
                // them before the elements react to data again.
                foreach (TraderElementView tEV in List)
                {
                    tEV.Resubscribe();
                }
            }
            UpdateTraderCount();
            AnimateHireTraderButton();
            // Setting the first child VerticalLayoutGroup's y to 0 puts the list back at its top
            // on every open.
            RectTransform gridRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            gridRect.anchoredPosition = new Vector2(gridRect.anchoredPosition.x, 0);
            // Delayed by 0.2 seconds, so tutorial state set while the panel opens is seen
            // before scrolling is enabled or locked.
            Invoke("UpdateEnableScrollRect", 0.2f);
            StartCoroutine(UpdateInfo());
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            this.UpdateTraderCount();
            for (int i = 0; i < List.Count; i++)
            {
                List[i].UpdateTranslateText();
            }
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            TextTitle.gameObject.SetActive(!UserService.IsEnglish());
            TextSprite.gameObject.SetActive(UserService.IsEnglish());
        }

        /// <summary>
        /// Runs without end while the coroutine is alive: it refreshes every element's trader info,
        /// waits 0.5 s, refreshes the button backgrounds, then waits 0.2 s, so one cycle takes
        /// about 0.7 s.
        /// </summary>
        IEnumerator UpdateInfo()
        {
            while (true)
            {
                foreach (TraderElementView view in List)
                {
                    view.UpdateTraderInfo();
                }

                yield return new WaitForSeconds(0.5f);

                UpdateButtonBackground();

                yield return new WaitForSeconds(0.2f);
            }
        }

        public void UpdateEnableScrollRect()
        {
            // Scrolling is on only when the HireTraderButton tutorial is finished and
            // TraderDetailButton is either finished or not yet started, so the list stays locked
            // during the TraderDetailButton step.
            _scrollRect.enabled = UserService.IsTutorialFinished("HireTraderButton") && (UserService.IsTutorialFinished("TraderDetailButton") || !UserService.IsTutorialStarted("TraderDetailButton"));
        }

        /// <summary>
        /// The retry loops redraw until the second and third premium traders differ by TraderId
        /// from the earlier picks, so this needs at least three distinct premium traders to end.
        /// </summary>
        private void AnimateHireTraderButton()
        {
            Trader trader1 = UserService.GetRandomTrader("Premium");
            Trader trader2 = null;
            do
            {
                trader2 = UserService.GetRandomTrader("Premium");
            }
            while (trader2 == null || trader2.TraderId == trader1.TraderId);
            Trader trader3 = null;
            do
            {
                trader3 = UserService.GetRandomTrader("Premium");
            }
            while (trader3 == null || trader3.TraderId == trader1.TraderId || trader3.TraderId == trader2.TraderId);
            
            AssignTraderSprite(trader1, head1, body1);
            AssignTraderSprite(trader2, head2, body2);
            AssignTraderSprite(trader3, head3, body3);

            // Each container is moved down 50 and then tweened back over 0.2 s; the target is
            // computed from the moved position, so a container at y 0 goes to -50 and back to 0.
            // Containers 1 and 3 also start 6 units to the side, and they start 0.1 s and 0.2 s
            // after container 2.
            TraderContainer2.anchoredPosition = new Vector2(TraderContainer2.anchoredPosition.x, TraderContainer2.anchoredPosition.y - 50);
            TraderContainer2.DOAnchorPos(new Vector2(TraderContainer2.anchoredPosition.x, TraderContainer2.anchoredPosition.y + 50), 0.2f, false);
            TraderContainer1.anchoredPosition = new Vector2(TraderContainer1.anchoredPosition.x + 6, TraderContainer1.anchoredPosition.y - 50);
            TraderContainer1.DOAnchorPos(new Vector2(TraderContainer1.anchoredPosition.x - 6, TraderContainer1.anchoredPosition.y + 50), 0.2f, false).SetDelay(0.1f);
            TraderContainer3.anchoredPosition = new Vector2(TraderContainer3.anchoredPosition.x - 6, TraderContainer3.anchoredPosition.y - 50);
            TraderContainer3.DOAnchorPos(new Vector2(TraderContainer3.anchoredPosition.x + 6, TraderContainer3.anchoredPosition.y + 50), 0.2f, false).SetDelay(0.2f);
        }

        /// <summary>
        /// SetNativeSize sizes each image to its sprite, then shifts it by the offset from the
        /// sprite's pivot to its texture-rect centre, plus 10 up for heads and 2 down for bodies.
        /// For example, a 100x80 head with pivot (50,0) gets (0,50). A null sprite leaves that
        /// image's size and position unchanged.
        /// </summary>
        private void AssignTraderSprite(Trader trader, Image head, Image body)
        {
            head.sprite = ViewManager.GetHeadSprite(trader);
            body.sprite = ViewManager.GetBodySprite(trader);
            if (head.sprite != null)
            {
                head.SetNativeSize();
                head.rectTransform.anchoredPosition = new Vector2(head.sprite.textureRect.width / 2 - head.sprite.pivot.x, head.sprite.textureRect.height / 2 - head.sprite.pivot.y + 10);
            }
            if (body.sprite != null)
            {
                body.SetNativeSize();
                body.rectTransform.anchoredPosition = new Vector2(body.sprite.textureRect.width / 2 - body.sprite.pivot.x, body.sprite.textureRect.height / 2 - body.sprite.pivot.y - 2);
            }
        }

        /// <summary>
        /// SetParent keeps the world transform by default, which can leave the scale changed under
        /// a scaled canvas, so localScale is reset to one afterwards.
        /// </summary>
        public TraderElementView CreateElementView(UserTraderSpot userTraderSpot)
        {
            GameObject traderView = Instantiate(TraderElementPrefab);
            traderView.transform.SetParent(TraderElementGrid.transform);
            traderView.transform.localScale = Vector3.one;
            TraderElementView traderElementView = traderView.GetComponent<TraderElementView>();
            traderElementView.Init(userTraderSpot);
            return traderElementView;
        }

        public void UpdateButtonBackground()
        {
            foreach(TraderElementView ev in List)
            {
                ev.UpdateButtonBackground();
            }
        }

        public void UpdateTraderCount()
        {
            string numberTraders = UserService.GetTranslatedMessage("Number of Traders: {0}");
            // Counts owned traders from UserTraderList rather than the spot list; the translated
            // format must still contain {0}.
            TraderCountText.text = String.Format(numberTraders, UserService.UserTraderList.Count(x => x.IsOwned));
        }

        /// <summary>
        /// Shows the collection panel before initialising it, then moves the tutorial from
        /// HireTraderButton toward GetchaCoinButton. Scrolling is re-checked because finishing
        /// HireTraderButton can unlock it.
        /// </summary>
        public void OnHireTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderCollectionPanelView.Show();
            ViewManager.TraderCollectionPanelView.Init();
            // check finish dialog
            UserService.CheckFinishTutorial("HireTraderButton");
            UserService.CheckStartTutorial("GetchaCoinButton");
            UpdateEnableScrollRect();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight();
        }

        /// <summary>
        /// Each element's subscriptions are disposed before the base close, and Init's Resubscribe
        /// restores them.
        /// </summary>
        public override void Close(bool transition = true)
        {
            foreach(TraderElementView tEV in List)
            {
                tEV.ClearDisposables();
            }
            base.Close(transition);
        }

        public void ScrollToSwitchTraderSpot()
        {
            // Scrolls to the first spot whose trader can be dismissed and does nothing if none
            // can. The view is matched by spot id within List.
            UserTraderSpot userTraderSpot = UserService.UserTraderSpotList.FirstOrDefault(x => x.UserTrader != null && x.UserTrader.CanDismiss);
            if (userTraderSpot != null)
            {
                List.FirstOrDefault(x => x.UserTraderSpot.UserTraderSpotId == userTraderSpot.UserTraderSpotId).ScrollTo();
            }
        }
    }
}
