/*
 * Lists owned traders not placed in any spot, highest rank first, as SwitchTraderElementView rows
 * for one target spot. Init reuses a row whose trader matches by UserTraderId, re-initialising it
 * for the new spot, and creates rows for the rest; a coroutine then refreshes every row's earnings
 * and accuracy each half second. Rows leave the list through RemoveElementView when their trader
 * is assigned, and Close clears the rows' subscriptions before the base panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class SwitchTraderMenuPanelView : BasePanelView
    {
        public LayoutGroup SwitchTraderElementGrid;
        public GameObject SwitchTraderElementPrefab;

        public List<SwitchTraderElementView> List = new List<SwitchTraderElementView>();

#region Initialize

        public void Init(UserTraderSpot targetUserTraderSpot)
        {
            // Only rows for traders in this query are updated or created; other rows in List are
            // left as they are.
            foreach (UserTrader userTrader in UserService.UserTraderList.Where(x => UserService.GetUserTraderSpot(x) == null && x.IsOwned).OrderByDescending(x => x.Trader.TraderRank))
            {
                // Matching by UserTraderId lets a trader keep its row across openings.
                SwitchTraderElementView elementView = List.FirstOrDefault(x => x.UserTrader.UserTraderId == userTrader.UserTraderId);
                if (elementView == null)
                {
                    List.Add(CreateElementView(userTrader, targetUserTraderSpot));
                }
                else
                {
                    elementView.Init(userTrader, targetUserTraderSpot);
                }
            }

            // The loop has no exit of its own; Unity ends it when this object is deactivated or
            // destroyed.
            StartCoroutine(UpdateInfo());
            UpdateTranslateText();
        }

        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                foreach (SwitchTraderElementView view in List)
                {
                    view.UpdateTraderInfo();
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        public SwitchTraderElementView CreateElementView(UserTrader userTrader, UserTraderSpot targetUserTraderSpot)
        {
            GameObject element = Instantiate(SwitchTraderElementPrefab);

            element.transform.SetParent(SwitchTraderElementGrid.transform);
            // SetParent keeps world scale by default, so the scale is reset to stop the canvas
            // scale from resizing the row.
            element.transform.localScale = Vector3.one;

            SwitchTraderElementView view = element.GetComponent<SwitchTraderElementView>();
            view.Init(userTrader, targetUserTraderSpot);

            return view;
        }

        public void RemoveElementView(UserTrader userTrader)
        {
            // Matches by TraderId; when nothing matches, FirstOrDefault gives null and removing
            // null leaves the list unchanged.
            List.Remove(List.FirstOrDefault(x => x.UserTrader.TraderId == userTrader.TraderId));
        }

#endregion


        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

#region Close

        public override void Close(bool transition = true)
        {
            foreach (SwitchTraderElementView view in List)
            {
                // Rows stay in List; a later Init resubscribes them through each row's own Init.
                view.ClearDisposables();
            }

            base.Close(transition);
        }

#endregion
    }
}
