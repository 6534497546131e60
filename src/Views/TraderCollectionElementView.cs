/*
 * Shows one trader in a collection grid with portrait, grade background and frame, greyed out
 * under a mask when not owned, and a pulsing new icon while the trader is flagged new. Init sets
 * the sprites, then Resubscribe applies ownership, can scroll the list to this row, and watches
 * IsNew to start or stop the pulse tween. Clicking opens the trader detail panel.
 */
using DG.Tweening;
using Melsatra;
using System;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class TraderCollectionElementView : BaseElementView
    {
        public Image TraderHead;
        public Image TraderBody;
        public Image TraderGradeBg;
        public Image TraderGradeFrame;

        public GameObject TraderMask;

        public Image NewIcon;

        /// <summary>
        /// The looping pulse on NewIcon, kept so only one runs and so it can be killed when IsNew
        /// turns false.
        /// </summary>
        private Tweener _tweener = null;

#region Property

        public UserTrader UserTrader { get; set; }

#endregion


        public void Init(UserTrader userTrader)
        {
            UpdateScrollRect();

            UserTrader = userTrader;

            TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);
            // Same pivot alignment as the switch list rows, with the head raised 8 units and the
            // body lowered 4.
            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y + 8f);
            }
            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 4f);
            }

            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");

            Resubscribe();
        }

        public void Resubscribe(bool scrollTo = false)
        {
            // Ownership is applied here without a subscription; a later change shows only after
            // another Resubscribe call.
            OnIsOwnedChanged(scrollTo);

            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, bool>(
                UserTrader, () => UserTrader.IsNew, OnIsNewChanged));

            OnIsNewChanged();
        }

        public void OnIsOwnedChanged(bool scrollTo)
        {
            bool isOwned = UserTrader.IsOwned;

            TraderMask.SetActive(!isOwned);

            // Unowned traders are tinted to half brightness.
            TraderHead.color = isOwned ? Color.white : new Color(0.5f, 0.5f, 0.5f);
            TraderBody.color = isOwned ? Color.white : new Color(0.5f, 0.5f, 0.5f);

            if (scrollTo)
            {
                // Forces a layout pass so the positions read below match the current layout.
                Canvas.ForceUpdateCanvases();
                RectTransform contentTransform = GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();
                ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
                scrollRect.StopMovement();

                // pos is how far this row sits below the content's pivot in scroll-rect space;
                // e.g. a row 300 units down sets the content's anchored y to 296.
                var pos = scrollRect.transform.InverseTransformPoint(contentTransform.position).y - scrollRect.transform.InverseTransformPoint(transform.position).y;
                pos -= 4f;

                contentTransform.anchoredPosition = new Vector2(contentTransform.anchoredPosition.x, pos);
            }
        }

        public void OnIsNewChanged()
        {
            if (UserTrader.IsNew)
            {
                NewIcon.gameObject.SetActive(true);

                // Creates one tween only, even if IsNew is reported true again.
                if (_tweener == null)
                {
                    _tweener = NewIcon.transform.DOScale((Vector3.one * 1.1f), 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                if (_tweener != null)
                {
                    // Killing stops the pulse; the icon is then hidden at whatever scale the tween
                    // left it.
                    _tweener.Kill();
                    _tweener = null;
                }

                NewIcon.gameObject.SetActive(false);
            }
        }

        public void OnTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderDetailPanelView.Show(true);
            ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.None);
        }
    }
}
