/*
 * Builds and refreshes the decoration menu. The first Init creates one element view per user
 * decoration type, sorted by a fixed category order, and later Inits reuse those views and call
 * Resubscribe on them. Each Init also subscribes to the decoration trader's remaining time, so the
 * header shows a countdown while the trader is on cooldown, resets the list's vertical offset and
 * refreshes translated text. Close clears each element view's subscriptions, and the next Init
 * restores them through Resubscribe instead of creating new views.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra;

using System.Linq.Expressions;

namespace IXNETEC.Views
{
    public class DecorationMenuPanelView : BaseBottomPanelView
    {
        public LayoutGroup DecorationElementGrid;
        public GameObject DecorationElementPrefab;

        public Text DecorationTraderRemainTimeText;

        /// <summary>
        /// Set by the first Init, so element views are instantiated only once for the panel's
        /// lifetime; later calls take the resubscribe branch.
        /// </summary>
        private bool _inited = false;
        public List<DecorationElementView> List = new List<DecorationElementView>();

        public DecorationMenuPanelView()
        {
        }

        /// <summary>
        /// Maps a decoration type name to its menu position. For example "Desk" gives 2 and "Chair"
        /// gives 3, so desks list before chairs. Any unlisted name gives 0 and therefore sorts
        /// ahead of "Computer".
        /// </summary>
        private int GetDecorationTypeOrder(string decorationType)
        {
            switch(decorationType)
            {
                case "Computer":
                {
                    return 1;
                }
                case "Desk":
                {
                    return 2;
                }
                case "Chair":
                {
                    return 3;
                }
                case "Boss Spot":
                {
                    return 4;
                }
                case "Boss Fail Spot":
                {
                    return 5;
                }
                case "Fortune Spot":
                {
                    return 6;
                }
                case "Entertainment":
                {
                    return 7;
                }
                case "Decoration Piece":
                {
                    return 8;
                }
                case "Wall Piece":
                {
                    return 9;
                }
                case "Office Piece":
                {
                    return 10;
                }
                case "Office Companion":
                {
                    return 11;
                }
                case "Mat":
                {
                    return 12;
                }
                case "Background":
                {
                    return 13;
                }
                default:
                {
                    return 0;
                }
            }
        }

        public void Init()
        {
            if(!_inited)
            {
                _inited = true;
                
                // OrderBy is a stable sort, so types with the same order value keep the order they
                // have in UserDecorationTypeList.
                List = UserService.UserDecorationTypeList.OrderBy(x => GetDecorationTypeOrder(x.DecorationType)).Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var decorationElementView in List)
                {
                    decorationElementView.Resubscribe();
                }
            }

            // This subscription is added on every Init, including reopenings, and is not limited
            // to the first one.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserDecorationTrader, 
                () => UserService.UserDecorationTrader.ActionRemainTime, 
                OnActionRemainTimeChanged));

            // Fills the text right away instead of waiting for the first change notification.
            OnActionRemainTimeChanged();

            // Takes the first VerticalLayoutGroup found under this panel. Its anchoredPosition is
            // then set so y becomes 0 while x is kept, which discards a previous vertical scroll
            // offset.
            var verticalLayoutGroup = GetComponentInChildren<VerticalLayoutGroup>();

            var rectTransform = verticalLayoutGroup.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0f);

            UpdateTranslateText();
        }

        /// <summary>
        /// The trader line is rebuilt here as well because it is assembled from translated strings,
        /// and each element view then refreshes its own text.
        /// </summary>
        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            OnActionRemainTimeChanged();

            for(int i = 0, length = List.Count; i < length; i++)
            {
                List[i].UpdateTranslateText();
            }
        }

        public DecorationElementView CreateElementView(UserDecorationType userDecorationType)
        {
            GameObject goDecorationElement = GameObject.Instantiate(DecorationElementPrefab);
            // SetParent keeps the world transform by default, which can leave a distorted local
            // scale under the grid, so the scale is reset to one next.
            goDecorationElement.transform.SetParent(DecorationElementGrid.transform);
            goDecorationElement.transform.localScale = Vector3.one;
            DecorationElementView decorationElementView = goDecorationElement.GetComponent<DecorationElementView>();
            decorationElementView.Init(userDecorationType);

            return decorationElementView;
        }

        public void OnActionRemainTimeChanged()
        {
            var trader = UserService.UserDecorationTrader;
            // Shows the countdown only when both conditions hold. For example, ActionRemainTime
            // 120 with ActionType "Cooldown" gives the prefix plus the formatted 120 seconds.
            // Remaining time 0, or any other action type, shows the arrived message.
            DecorationTraderRemainTimeText.text = trader.ActionRemainTime > 0 && trader.ActionType == "Cooldown" ? UserService.GetTranslatedMessage("Travelling salesman arrive in:") + " " + Converters.UnitTimerText(trader.ActionRemainTime, true) : UserService.GetTranslatedMessage("Travelling salesman arrived");
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            ViewManager.ToggleClose(this);
            // Closing from this button also toggles the menu button's highlight, so the two stay
            // in step.
            ViewManager.MenuButtonView.ToggleHighlight();
        }

        public override void Close(bool transition = true)
        {
            // Element subscriptions are cleared before the base close runs. Init's else branch
            // depends on this to resubscribe them later.
            foreach(var decorationElementView in List)
            {
                decorationElementView.ClearDisposables();
            }

            base.Close(transition);
        }
    }
}
