/*
 * Drives one HUD skill button from its UserSkill and the player's state. Resubscribe hooks the
 * skill's level, action type and remaining time, plus the player's action type, then applies all
 * of them at once. An action-type change records a game-time window, and Update turns that window
 * into the glow's fill: yellow while active and white during cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra;

namespace IXNETEC.Views
{
    public class HUDSkillButtonView : BaseView
	{
		public Button SkillButton;
		public Image SkillIcon;
		public Image BgSkillIcon;
		public Image SkillGlow;
		public Text ActionRemainTimeText;
		
		/// <summary>
		/// Game times at which the current active or cooldown period began and will end, set by
		/// OnActionTypeChanged and read each frame by Update.
		/// </summary>
		private float _startProgressTime;
		private float _endProgressTime;

		public UserSkill UserSkill
		{
			get;set;
		}

		public void Init(UserSkill userSkill)
		{
			UserSkill = userSkill;

			SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(userSkill.Skill.Icon);
			BgSkillIcon.sprite = ViewManager.IconAtlas.GetSprite(userSkill.Skill.Icon);
			
			Resubscribe();
		}

		public void Resubscribe()
		{
			// Init and reopenings both call Resubscribe, so subscriptions are expected to have
			// been cleared before it runs again.
			AddDisposable(PropertyWeakSubscription.Subscribe(UserSkill, 
                () => UserSkill.Level, 
                OnLevelChanged));

			AddDisposable(PropertyWeakSubscription.Subscribe(UserSkill, 
                () => UserSkill.ActionType, 
                OnActionTypeChanged));

			AddDisposable(PropertyWeakSubscription.Subscribe(UserSkill, 
                () => UserSkill.ActionRemainTime, 
                OnActionRemainTimeChanged));

			AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserPlayer, 
                () => UserService.UserPlayer.ActionType, 
                OnUserPlayerActionTypeChanged));

			OnLevelChanged();

			OnActionTypeChanged();
			OnActionRemainTimeChanged();
		}

		public void OnLevelChanged()
		{
			// Hides the whole button while the skill level is 0.
			gameObject.SetActive(UserSkill.Level > 0);
			
			// Skill Icon Visible When Unlock
		}

		public void OnActionTypeChanged()
		{
			if(UserSkill.ActionType == "Active")
			{
				SkillGlow.gameObject.SetActive(true);
				SkillGlow.color = Color.yellow;
				
				// Works the period's start back from the time left. For example, current time 100,
				// remaining 4 and Duration 10 give start 94 and end 104, so Update fills the glow
				// to 0.6 at time 100.
				_startProgressTime = GameTime.CurrentGameTime + UserSkill.ActionRemainTime - UserSkill.CurrentSkillUpgrade.Duration;
				_endProgressTime = GameTime.CurrentGameTime + UserSkill.ActionRemainTime;
				
				SkillIcon.fillAmount = 1f;
			}
			else if(UserSkill.ActionType == "Cooldown")
			{
				
				SkillGlow.gameObject.SetActive(true);
				SkillGlow.color = Color.white;
				
				// Same reconstruction as the active case, using the upgrade's CooldownTime as the
				// period length.
				_startProgressTime = GameTime.CurrentGameTime + UserSkill.ActionRemainTime - UserSkill.CurrentSkillUpgrade.CooldownTime;
				_endProgressTime = GameTime.CurrentGameTime + UserSkill.ActionRemainTime;

				SkillIcon.fillAmount = 0f;
			}
			else
			{
				SkillGlow.gameObject.SetActive(false);

				// An idle skill shows a full icon only while the player is also idle, which is why
				// player action changes re-run this method.
				if(UserService.UserPlayer.ActionType != "Idle")
				{
					SkillIcon.fillAmount = 0f;
				}
				else
				{
					SkillIcon.fillAmount = 1f;
				}
			}

			// Skill 105 shows its timer only during cooldown, while every other skill also shows
			// it during its active period.
			if(UserSkill.SkillId == 105)
			{
				ActionRemainTimeText.gameObject.SetActive(UserSkill.ActionType == "Cooldown");
			}
			else
			{
				ActionRemainTimeText.gameObject.SetActive(UserSkill.ActionType != "Idle");
			}
			
			// The button can be pressed only while the skill is idle, and the click handler also
			// requires the player to be idle.
			SkillButton.interactable = UserSkill.ActionType == "Idle";
		}

		public void OnActionRemainTimeChanged()
		{
			ActionRemainTimeText.text = Converters.TimerText(UserSkill.ActionRemainTime);
		}

		public void OnUserPlayerActionTypeChanged()
		{
			OnActionTypeChanged();
		}

		public void OnSkillButtonClick()
		{
			if(UserService.UserPlayer.ActionType == "Idle")
			{
				SoundManager.PlayButtonGeneral();

			    UserService.ActivePlayerSkill(UserSkill);    
			}
		}

		public void Update()
		{
			if (SkillGlow.gameObject.activeSelf)
			{
				if (UserSkill.ActionType == "Active")
				{
					// Fill is elapsed over total period time, capped at 1 so it stays full once
					// the recorded end time passes before the state changes.
					SkillGlow.fillAmount = Math.Min((GameTime.CurrentGameTime - _startProgressTime) / (_endProgressTime - _startProgressTime), 1f);
				}
				else if (UserSkill.ActionType == "Cooldown")
				{
					SkillGlow.fillAmount = Math.Min((GameTime.CurrentGameTime - _startProgressTime) / (_endProgressTime - _startProgressTime), 1f);
				}
			}
		}
	}
}
