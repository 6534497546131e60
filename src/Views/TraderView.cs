using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using Melsatra;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// A trader at a seat of the office, driven by UserTrader.ActionType: it sits at its seat,
    /// walks to the desk with a buy or sell offer and back, and is taken away by the police. Its
    /// paths (CharacterListView) start at the seat; the buy and sell paths end at the desk.
    /// </summary>
    public class TraderView : CharacterView
    {
        public UserTraderSpot UserTraderSpot;
        public UserTrader UserTrader;

        public void Init(UserTraderSpot userTraderSpot)
        {
            UserTraderSpot = userTraderSpot;
            UserTrader = userTraderSpot.UserTrader;

            CharacterAnimator.AssignCharacter(UserTrader.TraderId, UserTrader.Trader.Body);
            MovementSpeed = UserTrader.Trader.MovementSpeed;

            AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.TriggerEarnCoin, OnTriggerEarnCoinChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.TriggerEarnLearning, OnTriggerEarnLearningChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.TriggerPopLearning, OnTriggerPopLearningChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTrader, () => UserTrader.TriggerBubbleText, OnTriggerBubbleTextChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserTraderSpot, () => UserTraderSpot.TriggerBuff, OnTriggerBuffChanged));

            OnActionTypeChanged();
            OnTriggerBuffChanged();
        }

        /// <summary>
        /// A walk ends in UserService's arrival call, which sets the next action; a trader jailed
        /// is not in the office.
        /// </summary>
        public void OnActionTypeChanged()
        {
            gameObject.SetActive(UserTrader.ActionType != ActionType.Jail);
            switch (UserTrader.ActionType)
            {
                case UserTraderAction.BuyTransition:
                    BeginCharacterPath(CharacterPathType.BuyTransition, () => UserService.TraderArriveBuy(UserTrader));
                    break;
                case UserTraderAction.SellTransition:
                    BeginCharacterPath(CharacterPathType.SellTransition, () => UserService.TraderArriveSell(UserTrader));
                    break;
                case UserTraderAction.BuyReturn:
                case UserTraderAction.BuyReturnFail:
                    BeginCharacterPath(CharacterPathType.BuyReturn, () => UserService.TraderArriveSeat(UserTrader));
                    break;
                case UserTraderAction.SellReturn:
                case UserTraderAction.SellReturnFail:
                    BeginCharacterPath(CharacterPathType.SellReturn, () => UserService.TraderArriveSeat(UserTrader));
                    break;
                case UserTraderAction.BuyRecommend:
                case UserTraderAction.SellRecommend:
                    StopAllCoroutines();
                    var deskNode = GetDeskNode();
                    IsoObject.AssignSpot(deskNode.IsoSpot);
                    AssignAnimation(deskNode);
                    break;
                case "JailTransition":
                    BeginCharacterPath(CharacterPathType.LeaveWithTraderTransition);
                    break;
                default:
                    // At the seat, playing the animation of the action.
                    StopAllCoroutines();
                    IsoObject.AssignSpot(CharacterPath[CharacterPathType.BuyTransition].First().IsoSpot);
                    AssignFacing(FACE_LEFT);
                    CharacterAnimator.Play(UserTrader.ActionType);
                    break;
            }
            UserService.UpdateShouldTopoSort();
        }

        /// <summary>
        /// While the investor stands in the office the desk spots move aside (pushed): the buy and
        /// sell paths end, and the returns start, at the pushed spots.
        /// </summary>
        public void AssignPushedSpot(bool pushed)
        {
            var characterListView = ViewManager.CharacterListView;
            var buySpot = pushed ? characterListView.BuyPushedSpot : characterListView.BuySpot;
            var sellSpot = pushed ? characterListView.SellPushedSpot : characterListView.SellSpot;
            MoveNode(CharacterPath[CharacterPathType.BuyTransition].Last(), buySpot);
            MoveNode(CharacterPath[CharacterPathType.BuyReturn].First(), buySpot);
            MoveNode(CharacterPath[CharacterPathType.SellTransition].Last(), sellSpot);
            MoveNode(CharacterPath[CharacterPathType.SellReturn].First(), sellSpot);
        }

        /// <summary>
        /// A trader standing at the desk walks over to the desk spot AssignPushedSpot gave.
        /// </summary>
        public void TriggerPushedSpot(bool pushed)
        {
            var deskNode = GetDeskNode();
            if (deskNode != null)
            {
                StopAllCoroutines();
                StartCoroutine(MovePath(new List<CharacterPathObject> { deskNode }, null));
            }
        }

        public void OnTriggerEarnCoinChanged()
        {
            EffectManager.EarnCoinEffect(CharacterAnimator.transform.position);
        }

        public void OnTriggerEarnLearningChanged()
        {
            EffectManager.EarnLearningEffect(CharacterAnimator.transform.position);
        }

        /// <summary>
        /// The learning a trade earns is credited when its pop ends.
        /// </summary>
        public void OnTriggerPopLearningChanged()
        {
            int amount = UserTrader.TriggerPopLearning;
            if (amount > 0)
            {
                EffectManager.PopLearningEffect(CharacterAnimator.transform.position, amount, () =>
                {
                    UserService.EarnLearning(amount);
                });
            }
        }

        public void OnTriggerBubbleTextChanged()
        {
            EffectManager.BubbleTextEffect(CharacterAnimator.transform.position, UserTrader.TriggerBubbleText, null);
        }

        /// <summary>
        /// The motivational speech (skill 108) shows its buff at every seat while it lasts.
        /// </summary>
        public void OnTriggerBuffChanged()
        {
            if (UserService.MotivationalSpeech.ActionType == "Active" && UserService.MotivationalSpeech.ActionRemainTime > 0)
            {
                EffectManager.BuffEffect(CharacterPath[CharacterPathType.BuyTransition].First().IsoSpot.transform.position, UserService.MotivationalSpeech.ActionRemainTime);
            }
        }

        /// <summary>
        /// Where the trader stands at the desk with its offer; null when it has none.
        /// </summary>
        private CharacterPathObject GetDeskNode()
        {
            switch (UserTrader.ActionType)
            {
                case UserTraderAction.BuyRecommend:
                    return CharacterPath[CharacterPathType.BuyTransition].Last();
                case UserTraderAction.SellRecommend:
                    return CharacterPath[CharacterPathType.SellTransition].Last();
                default:
                    return null;
            }
        }

        private void MoveNode(CharacterPathObject node, IsoSpot isoSpot)
        {
            node.Update(isoSpot, node.AnimationName, node.Facing);
        }
    }
}
