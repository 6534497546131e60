/*
 * Drives the recommended-trader character from a Business.UserRecommendTrader model. A trader id
 * change reskins the character and sets its walking and animation speed. An action change either
 * walks a path or snaps the character to a waiting pose. Callbacks request the next state, giving
 * the order Cooldown, ComeTransition, Active, LeaveTransition and back to Cooldown. Init applies
 * both handlers once so the current model state shows at once.
 */
using Melsatra;
using System;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// おすすめトレーダーのビューです。
    /// </summary>
    public class RecommendTraderView : CharacterView
    {
        /// <summary>
        /// ユーザーのおすすめトレーダー。
        /// </summary>
        public Business.UserRecommendTrader UserRecommendTrader;

        /// <summary>
        /// ビューを初期化します。
        /// </summary>
        /// <param name="userRecommendTrader">ユーザーのおすすめトレーダー</param>
        public void Init(Business.UserRecommendTrader userRecommendTrader)
        {
            UserRecommendTrader = userRecommendTrader;

            AddDisposable(PropertyWeakSubscription.Subscribe(UserRecommendTrader, () => UserRecommendTrader.TraderId, OnTraderIdChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserRecommendTrader, () => UserRecommendTrader.ActionType, OnActionTypeChanged));

            OnTraderIdChanged();
            OnActionTypeChanged();
        }

        /// <summary>
        /// トレーダーのIDが変更されたときに呼び出します。
        /// </summary>
        public void OnTraderIdChanged()
        {
            // With no trader set, the appearance and speeds stay as they were.
            if (UserRecommendTrader.Trader != null)
            {
                CharacterAnimator.AssignCharacter(UserRecommendTrader.Trader.TraderId, UserRecommendTrader.Trader.Body);
                MovementSpeed = UserRecommendTrader.Trader.MovementSpeed;

                var userTrader = UserService.GetUserTraderByTraderId(UserRecommendTrader.TraderId);
                // The user trader is dereferenced without a null check. Skill id 212 raises
                // animation speed by Amount percent; for example, an Amount of 30 gives 1.3. Any
                // other skill, or no skill, resets the speed to 1.
                if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 212)
                {
                    CharacterAnimator.FPSMultiplier = 1f + (userTrader.TraderSkill.Amount / 100f);
                }
                else
                {
                    CharacterAnimator.FPSMultiplier = 1f;
                }
            }
        }

        /// <summary>
        /// アクションタイプが変更されたときに呼び出します。
        /// </summary>
        public void OnActionTypeChanged()
        {
            switch (UserRecommendTrader.ActionType)
            {
                case "Cooldown":
                    // Every coroutine on this view is stopped before the character snaps to the
                    // start of the come path.
                    StopAllCoroutines();
                    IsoObject.AssignSpot(CharacterPath[CharacterPathType.ComeTransition].First().IsoSpot);
                    IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
                    CharacterAnimator.Play("StandIdleBack");
                    break;
                case "ComeTransition":
                    BeginCharacterPath(CharacterPathType.ComeTransition, () =>
                    {
                        UserService.UpdateRecommendTraderAction(Business.RecommendTraderActionType.Active.ToString());
                    });
                    break;
                case "Active":
                    IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot);
                    IsoObject.transform.localEulerAngles = Vector3.zero;
                    CharacterAnimator.Play("StandIdle");
                    break;
                case "LeaveTransition":
                    BeginCharacterPath(CharacterPathType.LeaveTransition, () =>
                    {
                        UserService.UpdateRecommendTraderAction(Business.RecommendTraderActionType.Cooldown.ToString());
                    });
                    break;
            }
            // Runs after every action change, including values no case handles.
            UserService.UpdateShouldTopoSort();
        }
    }
}
