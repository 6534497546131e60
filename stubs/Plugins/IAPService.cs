// Stand-in for the game's in-app purchase service over the store's billing SDK (billing cannot be
// had here): a purchase always fails as unpaid. Only a test's own call to PayNextPurchase makes
// the next one succeed.
using System;
using UnityEngine;

namespace IXNETEC.Services
{
    public class IAPService
    {
        private Action<string, string, string> _purchaseSuccessAction;
        private Action<string, string> _purchaseFailAction;
        private bool _payNextPurchase;

        /// <summary>
        /// Takes the game's UserService (typed object here: the stand-ins are built before the game).
        /// </summary>
        public void Init(object userService)
        {
            Debug.Log("billing: no store here");
        }

        public void AddPurchaseSuccessAction(Action<string, string, string> handler)
        {
            _purchaseSuccessAction += handler;
        }

        public void AddPurchaseFailAction(Action<string, string> handler)
        {
            _purchaseFailAction += handler;
        }

        public void ClearAllDelegate()
        {
            _purchaseSuccessAction = null;
            _purchaseFailAction = null;
        }

        /// <summary>
        /// For tests only: the next purchase is paid.
        /// </summary>
        public void PayNextPurchase()
        {
            _payNextPurchase = true;
        }

        public void Purchase(string sku)
        {
            Debug.Log("billing: purchase " + sku);
            if (_payNextPurchase)
            {
                _payNextPurchase = false;
                if (_purchaseSuccessAction != null)
                    _purchaseSuccessAction(sku, "test-" + Guid.NewGuid().ToString("N"), string.Empty);
            }
            else if (_purchaseFailAction != null)
            {
                _purchaseFailAction(sku, "unpaid: no store here");
            }
        }
    }
}
