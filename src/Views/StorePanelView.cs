/*
 * Holds the store's product list. The first Init creates one element for each product that is not
 * a Bundle; later calls only make each existing element resubscribe, which recomputes amounts from
 * current rates. Each Init scrolls back to the top. Close clears every element's subscriptions,
 * and the next Init restores them. IsPurchasing is a shared flag that product and bundle views use
 * to block overlapping in-app purchases.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    public class StorePanelView : BaseBottomPanelView
    {
        public LayoutGroup StoreElementGrid;
        public GameObject StoreElementPrefab;

        private bool _inited;

        public List<StoreElementView> List = new List<StoreElementView>();

        /// <summary>
        /// Set to true by the buy handlers before a purchase request.
        /// </summary>
        public bool IsPurchasing = false;

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;
                
                // Bundles are left out of the grid; they are shown in their own panel.
                var storeProductList = UserService.StoreProductList.Where(x=>x.ProductType!="Bundle");
                List = storeProductList.Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var storeElementView in List)
                {
                    // Restores the subscriptions that Close removed and refreshes totals that
                    // depend on earn rates.
                    storeElementView.Resubscribe();
                }
            }

            //Scroll to top
            var content = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            // Setting the content's y to 0 puts the list back at its top.
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);

            UpdateTranslateText();
        }
        
        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            for (int i = 0, size = List.Count; i < size; i++)
            {
                List[i].UpdateTranslateText();
            }
        }

        public StoreElementView CreateElementView(StoreProduct storeProduct)
        {
            var item = Instantiate(StoreElementPrefab);
            item.transform.SetParent(StoreElementGrid.transform);
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one.
            item.transform.localScale = Vector3.one;
            
            var storeElementView = item.GetComponent<StoreElementView>();
			storeElementView.Init(storeProduct);
            return storeElementView;
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight();
        }

        public override void Close(bool transition = true)
        {
            // Subscriptions are dropped while the panel is closed; Init's Resubscribe adds them
            // back.
            foreach (var element in List)
            {
                element.ClearDisposables();
            }

            base.Close(transition);
        }
    }
}
