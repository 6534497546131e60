/*
 * Watches every unfinished tutorial and reacts when its ActionType changes. When a tutorial
 * becomes Started, this view loads a prefab named after it from Resources, places it as a child,
 * and may open the panel that step points to. When one becomes Finished, it destroys all children
 * and opens that tutorial's follow-up screen. Tutorials already Started when Subscribe runs are
 * shown at once.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Views
{
    public class TutorialListView : BaseView
    {
        public void Init()
        {
            Subscribe();
        }

        public void Subscribe()
        {
            foreach (KeyValuePair<String, UserTutorial> kvp in UserService.UserTutorialDictionary)
            {
                UserTutorial userTutorial = kvp.Value;
                // Finished tutorials get no subscription here, so they never reach UpdateTutorial
                // from this view.
                if (userTutorial.ActionType != "Finished")
                {
                    // The subscription is stored in this view's disposables, so ClearDisposables,
                    // as the skip button calls it, stops every reaction. Each loop pass has its
                    // own userTutorial local, so each lambda watches its own tutorial.
                    this.AddDisposable(userTutorial.PropertyWeakSubscribe(() => userTutorial.ActionType, OnActionTypeChanged, userTutorial));
                    if (userTutorial.ActionType == "Started")
                    {
                        UpdateTutorial(userTutorial);
                    }
                }
            }
        }

        public void OnActionTypeChanged(object userTutorial)
        {
            this.UpdateTutorial(userTutorial as UserTutorial);
        }

        public void UpdateTutorial(UserTutorial userTutorial)
        {
            if (userTutorial.ActionType == "Finished")
            {
                // Every child is destroyed, not only the finished tutorial's prefab, so any other
                // overlay showing is removed too.
                foreach(Transform child in this.transform)
                {
                    Destroy(child.gameObject);
                }
                // game logic after finish tutorial
                switch(userTutorial.TutorialName)
                {
                    // Only these three tutorials open a follow-up screen when they finish; others
                    // just clear the overlay.
                    case "AskForNameDialog":
                        ViewManager.InitGamePanelView.Show();
                        ViewManager.InitGamePanelView.Init();
                        break;
                    case "CoinTapDialog":
                        ViewManager.HUDView.Init();
                        break;
                    case "TraderInvestmentDialog":
                        ViewManager.TraderInvestmentPanelView.Show();
                        ViewManager.TraderInvestmentPanelView.Init(UserService.UserData.BuyRecommendInvestment);
                        break;
                }
            }
            else if (userTutorial.ActionType == "Started")
            {
                Debug.Log("start tutorial "+userTutorial.TutorialName);
                // create prefab
                GameObject prefab = Resources.Load("Views/UI/Tutorial/"+userTutorial.TutorialName) as GameObject;
                if (prefab != null)
                {
                    GameObject obj = Instantiate(prefab);
                    Debug.Log("load prefab for tutorial " + userTutorial.TutorialName);
                    RectTransform objRect = obj.GetComponent<RectTransform>();
                    objRect.SetParent(this.transform);
                    // Zero offsets make the rect match its anchor area inside this view.
                    objRect.anchoredPosition = Vector2.zero;
                    objRect.offsetMax = Vector2.zero;
                    objRect.offsetMin = Vector2.zero;
                    obj.transform.localScale = Vector3.one;
                    // The prefab must carry a TutorialView component, which receives the tutorial
                    // name so its Continue button can finish that tutorial.
                    obj.GetComponent<TutorialView>().Init(userTutorial.TutorialName);
                }
                else
                {
                    Debug.LogWarning("no prefab found for tutorial " + userTutorial.TutorialName);
                }
                // go to tutorial UI
                switch(userTutorial.TutorialName)
                {
                    // player panel
                    case "PlayerSkillUpgrade":
                        // The panel is initialised only when ToggleShow returns true.
                        if (ViewManager.ToggleShow(ViewManager.PlayerSkillMenuPanelView))
                        {
                            ViewManager.PlayerSkillMenuPanelView.Init();
                        }
                        break;
                    // trader panel
                    case "TraderDetailButton":
                        if (ViewManager.ToggleShow(ViewManager.TraderMenuPanelView))
                        {
                            ViewManager.TraderMenuPanelView.Init();
                            // Runs after Init so the element list exists before scrolling to a
                            // spot whose trader can be dismissed.
                            ViewManager.TraderMenuPanelView.ScrollToSwitchTraderSpot();
                        }
                        break;
                }
            }
        }
    }
}
