/*
 * Places a button over a trader spot's seat in the scene and shows it only while the trader seated
 * there has ActionType "IdleSleep"; clicking wakes that trader. Resubscribe watches the spot's
 * UserTraderId and calls itself on change, so seating another trader moves the ActionType watch to
 * that trader.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;

namespace IXNETEC.Views
{
    public class TraderButtonView : BaseView
    {
#region Property

        public UserTraderSpot UserTraderSpot { get; set; }

        public UserTrader UserTrader { get; set; }

#endregion


        public void Init(UserTraderSpot userTraderSpot)
        {
            UserTraderSpot = userTraderSpot;

            IsoSpot spot = ViewManager.CharacterListView.SeatSpotDictionary[UserTraderSpot.Spot];
            Vector3 pos = Camera.main.WorldToScreenPoint(spot.transform.position);
            // Maps screen pixels into a 240 by 426 space centred on zero; on a 1080 by 1920 screen
            // the point (540, 960) becomes (0, 0).
            GetComponent<RectTransform>().localPosition = new Vector3(pos.x * 240f / Screen.width - 120f, pos.y * 426f / Screen.height - 213f, 0f);

            Resubscribe();
        }

        public void Resubscribe()
        {
            // Clearing first drops the watch on the previous trader before binding again.
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTraderSpot, int>(
                UserTraderSpot, () => UserTraderSpot.UserTraderId, Resubscribe));

            if (UserTraderSpot.UserTrader != null)
            {
                UserTrader = UserTraderSpot.UserTrader;
                AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, string>(
                    UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
            }
            else
            {
                UserTrader = null;
            }

            OnActionTypeChanged();
        }

        public void OnActionTypeChanged()
        {
            // The button is also hidden when no trader sits in the spot.
            gameObject.SetActive(UserTrader != null && UserTrader.ActionType == "IdleSleep");
        }

        public void OnTraderButtonClick()
        {
            UserService.WakeUpTrader(UserTrader);
        }
    }
}
