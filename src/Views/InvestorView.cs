/*
 * Drives the investor character of a tap event from UserTapEvent.ActionType. It cycles through
 * Cooldown, ComeTransition, Active and LeaveTransition as the decoration trader does, while also
 * switching music and settling the event's outcome. The event succeeds when Amount reaches
 * RequireAmount. On leaving, a bubble text is shown and learning is earned; success then grants
 * gems after a pop effect, while failure counts a fail. The MovePath override also reacts when the
 * investor reaches TriggerSpot, passing the current state to every trader's pushed-spot methods.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Linq.Expressions;
using System.Collections.Generic;
using IXNETEC.Business;
using IXNETEC.Managers;

namespace IXNETEC.Views
{
	public class InvestorView : CharacterView
	{
		public UserTapEvent UserTapEvent;
		public IsoSpot TriggerSpot;

		public void Init(UserTapEvent userTapEvent, IsoSpot triggerSpot)
		{
			UserTapEvent = userTapEvent;
			TriggerSpot = triggerSpot;

			AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserTapEvent, string>(
				UserTapEvent,
				() => UserTapEvent.ActionType, 
				OnActionTypeChanged
			));
			
			// Applies the current state at once, since the subscription only reports later
			// changes.
			OnActionTypeChanged();
		}
		public void OnActionTypeChanged()
		{
			switch (UserTapEvent.ActionType)
			{
				case "Cooldown":
					IsoSpot firstSpot = CharacterPath[CharacterPathType.ComeTransition].First().IsoSpot;
					IsoObject.AssignSpot(firstSpot);
					IsoObject.transform.localEulerAngles = FACE_RIGHT;
					CharacterAnimator.Play("StandIdleBack", true);
					break;
				
				case "ComeTransition":
					SoundManager.Play("sfx_investor_arrive");
					SoundManager.StopMusic();

					// The Active state is set only after the whole come path has been walked.
					BeginCharacterPath(CharacterPathType.ComeTransition, () => {
						
						UserService.UpdateTapEventAction("Active");
						
					});
					break;
				
				case "Active":
					SoundManager.PlayMusic("background_music_tap_event");
					IsoSpot lastSpot = CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot;
					IsoObject.AssignSpot(lastSpot);
					IsoObject.transform.localEulerAngles = FACE_RIGHT;
					CharacterAnimator.Play("StandIdleBack", true);

					break;
				
				case "LeaveTransition":
					SoundManager.StopMusic();
					// Background music resumes here only on success; on failure it stays stopped.
					if(UserTapEvent.Amount >= UserTapEvent.RequireAmount)
					{
						SoundManager.PlayMusic("background_music");
					}

					BubbleText bubbleText = UserTapEvent.Amount < UserTapEvent.RequireAmount ? 
						UserService.GetBubbleText("TapEventFail", "Investor", 0) : 
						UserService.GetBubbleText("TapEventSuccess", "Investor", 0);

					string bubbleTextString = UserService.GetTranslatedMessage(bubbleText.Text);
					// Stats, rewards and the walk out all wait until the bubble effect finishes.
					EffectManager.BubbleTextEffect(CharacterAnimator.transform.position, bubbleTextString, () => {
						UserService.TapEventEarnLearning();

						if(UserTapEvent.Amount >= UserTapEvent.RequireAmount)
						{
							UserService.UpdateStatsAction("InvestorSuccessCount", 1);
							// Gems are credited and counted only once the pop effect completes.
							EffectManager.PopGemEffect(CharacterAnimator.transform.position, UserService.GeneralConfig.TapEventRewardGemAmount, () => {
								UserService.EarnGem(UserService.GeneralConfig.TapEventRewardGemAmount);
								UserService.UpdateStatsAction("InvestorGems", UserService.GeneralConfig.TapEventRewardGemAmount);
							});
						}
						else
						{
							UserService.UpdateStatsAction("InvestorFailCount", 1);
						}

						BeginCharacterPath(CharacterPathType.LeaveTransition, () => {
							
							UserService.UpdateTapEventAction("Cooldown");
							
						});
					});
					break;
			}

			UserService.UpdateShouldTopoSort();

		}
		/// <summary>
		/// Uses the same stepping as the base walk, plus a check after each interpolated arrival;
		/// teleport nodes never trigger it.
		/// </summary>
		public override IEnumerator MovePath(List<CharacterPathObject> pathList, Callback callback)
		{
			int index = 0;
			Vector3 prevPosition = IsoObject.Position;
			CharacterPathObject node = pathList[index];
			
			while (index < pathList.Count)
			{
				if(node.Teleport)
				{
					IsoObject.Position = node.IsoSpot.Position;
					AssignAnimation(node);
					
					index++;
					if(index < pathList.Count)
					{
						prevPosition = node.IsoSpot.Position;
						node = pathList[index];
						yield return new WaitForFixedUpdate();
					}
					else
					{
						if(callback != null)
						{
							callback();
						}
						yield break;
					}
					
				}
				else
				{
					float distance = (node.IsoSpot.Position - prevPosition).magnitude;
					float duration = MovementSpeed * SPEED_MULTIPLIER / distance;
					float step = duration * Time.fixedDeltaTime;
					float t = 0f;
					
					while (t <= 1.0f)
					{
						t += step;
						IsoObject.Position = Vector3.Lerp(prevPosition, node.IsoSpot.Position, t);
						yield return new WaitForFixedUpdate();
					}

					// Vector3 == compares approximately. Each trader receives true while the state
					// is ComeTransition and false in any other state, such as LeaveTransition.
					if(node.IsoSpot.Position == TriggerSpot.Position)
					{
						foreach (TraderView traderView in ViewManager.CharacterListView.TraderViewList)
						{
							traderView.AssignPushedSpot(UserTapEvent.ActionType == "ComeTransition");
							traderView.TriggerPushedSpot(UserTapEvent.ActionType == "ComeTransition");
						}

						// On a failed event, the player is also sent into DisableTransition as the
						// investor passes the trigger spot on the way out.
						if(UserTapEvent.ActionType == "LeaveTransition" && UserTapEvent.Amount < UserTapEvent.RequireAmount)
						{
							UserService.UpdatePlayerAction("DisableTransition");
						}
					}

					AssignAnimation(node);

					index++;
					if (index < pathList.Count)
					{
						prevPosition = node.IsoSpot.Position;
						node = pathList[index];
					}
					else
					{
						if(callback != null)
						{
							callback();
						}
						yield break;
					}
				}
				
			}
		}
	}
}
