/*
 * Drives a decoration trader character from the UserDecorationTrader's ActionType. Init stores the
 * model, subscribes to ActionType and applies the current value at once. Cooldown and Active park
 * the character at the first spot of the come or leave path. Each transition walks its path and,
 * on arrival, advances the state to Active or Cooldown, so the cycle repeats. Both paths must be
 * assigned before Init, and every change requests a topological re-sort.
 */
using UnityEngine;
using IXNETEC.Business;
using System.Linq;

namespace IXNETEC.Views
{
	public class DecorationTraderView : CharacterView
	{
		public UserDecorationTrader UserDecorationTrader;
		
		public void Init(UserDecorationTrader userDecorationTrader)
		{
			UserDecorationTrader = userDecorationTrader;
			AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserDecorationTrader, string>(
				UserDecorationTrader,
				() => UserDecorationTrader.ActionType, 
				OnActionTypeChanged
			));

			OnActionTypeChanged();
		}
		
		public void OnActionTypeChanged()
		{
			switch (UserDecorationTrader.ActionType)
			{
				case "Cooldown":
					IsoSpot firstSpot = CharacterPath[CharacterPathType.ComeTransition].First().IsoSpot;
					IsoObject.AssignSpot(firstSpot);
					IsoObject.transform.localEulerAngles = FACE_RIGHT;
					CharacterAnimator.Play("StandIdleBack", true);
					
					break;
				
				case "ComeTransition":
					BeginCharacterPath(CharacterPathType.ComeTransition, () => {
						
						UserService.UpdateDecorationTraderAction("Active");
						
					});
					break;
				
				case "Active":
					IsoSpot lastSpot = CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot;
					IsoObject.AssignSpot(lastSpot);
					IsoObject.transform.localEulerAngles = Vector3.zero;
					CharacterAnimator.Play("StandIdle", true);
					
					break;
				
				case "LeaveTransition":
					BeginCharacterPath(CharacterPathType.LeaveTransition, () => {
						
						UserService.UpdateDecorationTraderAction("Cooldown");
						
					});
					break;
			}

			UserService.UpdateShouldTopoSort();
		}
		

	}
}
