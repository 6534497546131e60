/*
 * Moves a police character through a cycle of action states. Walking states follow a named path,
 * and when the path ends they ask UserService for the next state. Resting states snap the
 * character to the first spot of the path that comes next, so the following walk starts where it
 * stands. From LeaveTransition the police either walks its own leave path or, with a trader
 * attached, waits 2 s and walks the with-trader path. The MovePath override adds one side effect:
 * reaching TriggerSpot during ComeTransition rejects a pending recommended investment.
 */
using Melsatra;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// 警察のビューです。
    /// </summary>
    public class PoliceView : CharacterView
    {
        /// <summary>
        /// ユーザーの警察。
        /// </summary>
        public Business.UserPolice UserPolice;

        /// <summary>
        /// トリガースポット。
        /// </summary>
        public IsoSpot TriggerSpot;

        /// <summary>
        /// ビューを初期化します。
        /// </summary>
        /// <param name="userPolice">ユーザーの警察</param>
        /// <param name="triggerSpot">トリガースポット</param>
        public void Init(Business.UserPolice userPolice, IsoSpot triggerSpot)
        {
            UserPolice = userPolice;
            // MovePath compares node positions against this spot, so the spot must be set before
            // any path runs.
            TriggerSpot = triggerSpot;

            AddDisposable(PropertyWeakSubscription.Subscribe(UserPolice, () => UserPolice.ActionType, OnActionTypeChanged));

            // The current state is applied at once, so a police already mid-cycle is placed
            // correctly.
            OnActionTypeChanged();
        }

        /// <summary>
        /// アクションタイプが変更されたときに呼び出します。
        /// </summary>
        public void OnActionTypeChanged()
        {
            switch (UserPolice.ActionType)
            {
                case "Cooldown":
                    // First() throws if this path has no nodes. The same holds for each First()
                    // lookup below.
                    IsoObject.AssignSpot(CharacterPath[CharacterPathType.StandbyComeTransition].First().IsoSpot);
                    IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                    CharacterAnimator.Play("StandIdleBack");
                    break;
                case "StandbyComeTransition":
                    BeginCharacterPath(CharacterPathType.StandbyComeTransition, () =>
                    {
                        UserService.UpdatePoliceAction(Business.PoliceActionType.Standby.ToString());
                    });
                    break;
                case "Standby":
                    IsoObject.AssignSpot(CharacterPath[CharacterPathType.StandbyLeaveTransition].First().IsoSpot);
                    IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                    CharacterAnimator.Play("StandIdleBack");
                    break;
                case "StandbyLeaveTransition":
                    BeginCharacterPath(CharacterPathType.StandbyLeaveTransition, () =>
                    {
                        UserService.UpdatePoliceAction(Business.PoliceActionType.Cooldown.ToString());
                    });
                    break;
                case "ComeTransition":
                    BeginCharacterPath(CharacterPathType.ComeTransition, () =>
                    {
                        UserService.UpdatePoliceAction(Business.PoliceActionType.Active.ToString());
                    });
                    break;
                case "Active":
                // All three states share the same resting pose, at the start of the leave path.
                case "BribeSuccess":
                case "BribeFail":
                    IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot);
                    IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                    CharacterAnimator.Play("StandIdleBack");
                    break;
                case "LeaveTransition":
                    // With a trader attached, the police stands at the with-trader path start
                    // facing that path. Invoke then calls LeaveWithTrader by name after 2 s, so
                    // that method must keep its name.
                    if (UserPolice.TraderId > 0)
                    {
                        IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveWithTraderTransition].First().IsoSpot);
                        AssignFacing(CharacterPath[CharacterPathType.LeaveWithTraderTransition].First().Facing);
                        CharacterAnimator.Play("StandIdle");
                        Invoke("LeaveWithTrader", 2f);
                    }
                    else
                    {
                        BeginCharacterPath(CharacterPathType.LeaveTransition, () =>
                        {
                            UserService.UpdatePoliceAction(Business.PoliceActionType.Cooldown.ToString());
                        });
                    }
                    break;
            }
            // This call runs after every action change, including values no case handles.
            UserService.UpdateShouldTopoSort();
        }

        /// <summary>
        /// Runs 2 s after the with-trader branch above. When the walk ends, Cooldown is requested.
        /// </summary>
        public void LeaveWithTrader()
        {
            BeginCharacterPath(CharacterPathType.LeaveWithTraderTransition, () =>
            {
                UserService.UpdatePoliceAction(Business.PoliceActionType.Cooldown.ToString());
            });
        }

        /// <summary>
        /// The walk starts from the current position. Teleport nodes jump at once and wait one
        /// fixed update. Other nodes are interpolated from the previous position. AssignAnimation
        /// runs on arrival at each node, and the callback runs once after the last node. An empty
        /// list throws at pathList[0].
        /// </summary>
        public override IEnumerator MovePath(List<CharacterPathObject> pathList, Callback callback)
        {
            int index = 0;
            var prevPosition = IsoObject.Position;
            var node = pathList[index];
            while (index < pathList.Count)
            {
                if (node.Teleport)
                {
                    // 瞬間移動の場合
                    IsoObject.Position = node.IsoSpot.Position;
                    AssignAnimation(node);
                    index++;
                    if (index < pathList.Count)
                    {
                        prevPosition = node.IsoSpot.Position;
                        node = pathList[index];

                        yield return new WaitForFixedUpdate();
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        break;
                    }
                }
                else
                {
                    // The step is the fraction of the segment covered per fixed tick. For example,
                    // a speed product of 2 units/s over a distance of 4 with a fixedDeltaTime of
                    // 0.02 gives a step of 0.01, about 100 ticks. Vector3.Lerp clamps t above 1,
                    // so the last tick lands exactly on the spot.
                    var step = MovementSpeed * SPEED_MULTIPLIER / (node.IsoSpot.Position - prevPosition).magnitude * Time.fixedDeltaTime;
                    var t = 0f;
                    while (t <= 1f)
                    {
                        t += step;
                        IsoObject.Position = Vector3.Lerp(prevPosition, node.IsoSpot.Position, t);

                        yield return new WaitForFixedUpdate();
                    }

                    // The check is made only at the end of walked segments, never at teleport
                    // nodes, and only while the police is coming in with a recommended investment
                    // pending.
                    if(node.IsoSpot.Position == TriggerSpot.Position && UserService.UserData.BuyRecommendInvestment != null && UserPolice.ActionType == Business.PoliceActionType.ComeTransition.ToString())
                    {
                        UserService.RejectBuyTraderInvestment(UserService.UserData.BuyRecommendInvestment, false);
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
                        if (callback != null)
                        {
                            callback();
                        }
                        break;
                    }
                }
            }
        }
    }
}
