/*
 * Lists all user achievements in a grid panel. The first Init instantiates one element view per
 * achievement. Later Inits reuse those views and resubscribe them, because Close clears their
 * subscriptions while leaving them instantiated. The panel also watches the user's gem count to
 * refresh every row, and it hides the platform achievements button when the social service is not
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Models;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class AchievementMenuPanelView : BasePanelView
	{
		public List<AchievementElementView> List = new List<AchievementElementView>();
		public LayoutGroup AchievementElementGrid;
		public GameObject AchievementElementPrefab;

		public Button SocialAchievementButton;
		public Text SocialAchievementText;

		private bool _inited;

		public List<UserAchievement> UserAchievementList { get; set; }

		public void Init()
		{
			// The button is only ever hidden here, never shown again.
			if(!SC.Resolve<SocialService>().Inited)
			{
				SocialAchievementButton.gameObject.SetActive(false);
			}

			if(!_inited)
			{
        _inited = true;

				UserAchievementList = UserService.UserAchievementList;

				// Rows follow the order of UserAchievementList, which is captured once on the
				// first Init.
				List = UserAchievementList.Select(x => CreateElementView(x)).ToList();
			}
			else
			{
				foreach(var elementView in List)
				{
					elementView.Resubscribe();
				}
			}

			// The subscription goes to the panel's own disposables, which BasePanelView.Close
			// releases through Dispose(true).
			AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserGem, OnUserGemChanged));
      UpdateTranslateText();
    }

    public override void UpdateTranslateText()
    {
      base.UpdateTranslateText();
      SocialAchievementText.text = UserService.GetTranslatedMessage("Play Games Services Achievement");
      foreach(var achievement in List)
      {
        achievement.UpdateTranslateText();
      }
    }

		public AchievementElementView CreateElementView(UserAchievement userAchievement)
		{
			var elementView = Instantiate(AchievementElementPrefab);
			// SetParent keeps the world transform by default, so localScale is reset to one
			// afterwards to undo any scale change from reparenting.
			elementView.transform.SetParent(AchievementElementGrid.transform);
			elementView.transform.localScale = Vector3.one;
			var view = elementView.GetComponent<AchievementElementView>();
			view.Init(userAchievement);
			return view;
		}
    
		public void OnUserGemChanged()
		{
			foreach (var elementView in List)
			{
				elementView.OnUserGemChanged();
			}
		}

		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
		}

		public void OnSocialAchievementButtonClick() {
			Debug.Log("open game center achievement");
			SC.Resolve<SocialService>().ShowAchievements();
		}

		public override void Close(bool transition = true)
		{
			// Element subscriptions are cleared before the base close; the element objects
			// themselves stay alive for reuse.
			foreach(var x in List)
			{
				x.ClearDisposables();
			}
			base.Close(transition);
		}
	}
}
