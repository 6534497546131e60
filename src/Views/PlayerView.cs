/*
 * Keeps the player character's on-screen look, pose and effects in step with a Business.UserPlayer
 * model. Init subscribes one handler to each watched model property. Wear changes rebuild the
 * layered sprite sets of four animations from the worn custom items. Action-type changes place the
 * character, walk it along a path or switch it into and out of the disabled pose with its overlay
 * and fade. The remaining handlers turn trigger values into effects, and some of them pass
 * UserService a callback that credits coins, learning or gems once the effect calls back. Init
 * must run before any handler, because every handler reads UserPlayer or FailBackground.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using DG.Tweening;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// プレイヤーのビューです。
    /// </summary>
    public class PlayerView : CharacterView
    {
        /// <summary>
        /// 文字列定数「SitWork」。
        /// </summary>
        const string AnimationSitWorkStr = "SitWork";

        /// <summary>
        /// 文字列定数「KneeFail」。
        /// </summary>
        const string AnimationKneeFailStr = "KneeFail";

        /// <summary>
        /// 文字列定数「StandWalkBack」。
        /// </summary>
        const string AnimationStandWalkBackStr = "StandWalkBack";

        /// <summary>
        /// 文字列定数「StandWalk」。
        /// </summary>
        const string AnimationStandWalkStr = "StandWalk";

        /// <summary>
        /// ユーザーのプレイヤー。
        /// </summary>
        public Business.UserPlayer UserPlayer;

        /// <summary>
        /// フェイル時に背景。
        /// </summary>
        public SpriteRenderer FailBackground;

        /// <summary>
        /// プレイヤーのアニメーター。
        /// </summary>
        public PlayerAnimator PlayerAnimator;

        /// <summary>
        /// ビューを初期化します。
        /// </summary>
        /// <param name="userPlayer">ユーザーのプレイヤー</param>
        public void Init(Business.UserPlayer userPlayer)
        {
            // FailBackground is replaced here by a tag lookup, so any value set in the inspector
            // is overwritten. If no object carries the tag, Unity returns null and the
            // GetComponent call throws.
            UserPlayer = userPlayer;
            FailBackground = GameObject.FindGameObjectWithTag("FailBackground").GetComponent<SpriteRenderer>();

            // Each subscription runs its handler when the named UserPlayer property changes. The
            // returned handle goes to AddDisposable so the view holds on to it.
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.PlayerCharacterId, OnPlayerCharacterIdChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.ActionType, OnActionTypeChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TapCountPerSecond, OnTapCountPerSecondChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.PopEarnCoin, OnPopEarnCoinChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerMassiveCoin, OnTriggerMassiveCoinChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerEarnLearning, OnTriggerEarnLearningChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerPopLearning, OnTriggerPopLearningChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerPopGem, OnTriggerPopGemChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerBubbleText, OnTriggerBubbleTextChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.WalkUpFlag, OnWalkUpFlagChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerBuff, OnTriggerBuffChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.ActiveSkillId, OnActiveSkillIdChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserPlayer, () => UserPlayer.TriggerEquip, OnEquipChanged));

            // These three handlers run once so the wear sprites, the pose, the animation speed and
            // any running buff match the values already present. The other handlers wait for later
            // changes.
            OnEquipChanged();
            // If the player is already Disabled, this call also plays the silent-moment sound and
            // starts the fade-in.
            OnActionTypeChanged();
            OnTriggerBuffChanged();
        }

        /// <summary>
        /// 装備が変更されたときに呼び出します。
        /// </summary>
        public void OnEquipChanged()
        {
            UpdatePlayerWear();
        }

        /// <summary>
        /// The background sprite gets the same rotation as the iso object so the two stay aligned.
        /// The angles are kept in _currentFacing.
        /// </summary>
        public override void AssignFacing(Vector3 facing)
        {
            IsoObject.transform.localEulerAngles = facing;
            if (PlayerAnimator.BgSprite != null)
            {
                PlayerAnimator.BgSprite.transform.localEulerAngles = facing;
            }
            _currentFacing = facing;
        }

        /// <summary>
        /// Applied at each path node: the object takes the node spot's size and facing, then the
        /// node's animation plays with the arguments true and 0.
        /// </summary>
        public override void AssignAnimation(CharacterPathObject characterPathObject)
        {
            IsoObject.Size = characterPathObject.IsoSpot.Size;
            AssignFacing(characterPathObject.Facing);
            PlayerAnimator.Play(characterPathObject.AnimationName, true, 0);
        }

        /// <summary>
        /// プレイヤーの装飾を更新します。
        /// </summary>
        void UpdatePlayerWear()
        {
            // The four animations are fetched once and reused for every layer below.
            // animationInfoArr exists only for the bg loop.
            var sitWork = PlayerAnimator.GetAnimationInfo(AnimationSitWorkStr);
            var kneeFail = PlayerAnimator.GetAnimationInfo(AnimationKneeFailStr);
            var standWalkBack = PlayerAnimator.GetAnimationInfo(AnimationStandWalkBackStr);
            var standWalk = PlayerAnimator.GetAnimationInfo(AnimationStandWalkStr);
            var animationInfoArr = new[] { sitWork, kneeFail, standWalkBack, standWalk };

            // Each slot's worn custom id is looked up once. The same ids then feed the
            // per-animation sprite-name lookups.
            var accessoryId = UserService.GetWearedPlayerCustomIdByType("Accessory");
            var headId = UserService.GetWearedPlayerCustomIdByType("Head");
            var bodyId = UserService.GetWearedPlayerCustomIdByType("Body");
            var fireId = UserService.GetWearedPlayerCustomIdByType("Fire");

            sitWork.AssignSprite("body", "accessory", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryId, "sit", true)));
            kneeFail.AssignSprite("body", "accessory", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryId, "kneefail", true)));
            // The last argument is false only for StandWalkBack. That is the only thing telling
            // its sprite names apart from those of StandWalk, which also uses "walk".
            standWalkBack.AssignSprite("body", "accessory", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryId, "walk", false)));
            standWalk.AssignSprite("body", "accessory", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryId, "walk", true)));

            // Every animation except KneeFail gets the fire item's idle sprites on its "bg" layer,
            // so the knee-fail pose keeps whatever bg sprites it already had.
            foreach (var item in animationInfoArr)
            {
                if (item != kneeFail)
                {
                    item.AssignSprite("body", "bg", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(fireId, "idle", true)));
                }
            }

            sitWork.AssignSprite("body", "head", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headId, "sit", true)));
            kneeFail.AssignSprite("body", "head", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headId, "kneefail", true)));
            standWalkBack.AssignSprite("body", "head", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headId, "walk", false)));
            standWalk.AssignSprite("body", "head", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headId, "walk", true)));

            sitWork.AssignSprite("body", "body", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyId, "sit", true)));
            kneeFail.AssignSprite("body", "body", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyId, "kneefail", true)));
            standWalkBack.AssignSprite("body", "body", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyId, "walk", false)));
            standWalk.AssignSprite("body", "body", GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyId, "walk", true)));

            // UpdateSprite runs once, after all four layers of all four animations have been
            // assigned.
            PlayerAnimator.UpdateSprite();
        }

        /// <summary>
        /// 文字列からスプライト配列を取得します。
        /// </summary>
        /// <param name="spriteStrArr">スプライト文字列配列</param>
        /// <returns>スプライト配列</returns>
        Sprite[] GetSpriteArr(string[] spriteStrArr)
        {
            // A null name array passes through as null. Otherwise the result has one entry per
            // name, in the same order, each looked up in ViewManager.MapAtlas.
            if (spriteStrArr == null)
            {
                return null;
            }

            var spriteArr = new Sprite[spriteStrArr.Length];
            for (int i = 0; i < spriteStrArr.Length; i++)
            {
                spriteArr[i] = ViewManager.MapAtlas.GetSprite(spriteStrArr[i]);
            }
            return spriteArr;
        }

        /// <summary>
        /// プレイヤーキャラクターのIDが変更されたときに呼び出します。
        /// </summary>
        public void OnPlayerCharacterIdChanged()
        {
            // A character change triggers the same full rebuild as an equip change.
            UpdatePlayerWear();
        }

        /// <summary>
        /// アクションタイプが変更されたときの処理です。
        /// </summary>
        public void OnActionTypeChanged()
        {
            // FPSMultiplier is reset, then set again from the current tap rate.
            PlayerAnimator.FPSMultiplier = 1f;
            // The tap handler also reads ActionType to decide DisableAnimation and to show or hide
            // BgSprite, so it must be re-run on every action change. The cases below run after it,
            // so the Disabled case's SetActive(true) overrides any hiding done here.
            OnTapCountPerSecondChanged();

            // Any ActionType not listed leaves the spot, pose and sorting layers unchanged.
            switch (UserPlayer.ActionType)
            {
                case "Idle":
                    IsoObject.AssignSpot(ViewManager.CharacterListView.PlayerSpot);
                    IsoObject.transform.localEulerAngles = Vector3.zero;
                    PlayerAnimator.Play(AnimationSitWorkStr);
                    break;
                case "DisableTransition":
                    // The character walks the DisableTransition path. When the path ends,
                    // UserService is asked to switch the action to Disabled.
                    BeginCharacterPath(CharacterPathType.DisableTransition, () =>
                    {
                        UserService.UpdatePlayerAction(Business.PlayerActionType.Disabled.ToString());
                    });
                    break;
                case "Disabled":
                    IsoObject.AssignSpot(ViewManager.CharacterListView.PlayerDisabledSpot);
                    IsoObject.transform.localEulerAngles = Vector3.zero;
                    PlayerAnimator.Play(AnimationKneeFailStr);
                    PlayerAnimator.BgSprite.gameObject.SetActive(true);
                    // The true argument includes inactive children, so every child renderer moves
                    // to "ForeOverlay", including ones hidden at this moment.
                    foreach (var item in GetComponentsInChildren<SpriteRenderer>(true))
                    {
                        item.sortingLayerName = "ForeOverlay";
                    }
                    SoundManager.Play("sfx_player_silent_moment");
                    // The coroutine is started by name, so FailBackgroundFade must keep that exact
                    // name. With true it fades the background in to 0.75.
                    StartCoroutine("FailBackgroundFade", true);
                    break;
                case "DisableReturn":
                    // This case undoes the Disabled case in reverse order: music resumes, the
                    // background sprite is hidden, renderers return to "Default", the character
                    // walks back, and Idle is requested when the path ends.
                    SoundManager.PlayMusic("background_music");
                    PlayerAnimator.BgSprite.gameObject.SetActive(false);
                    foreach (var item in GetComponentsInChildren<SpriteRenderer>(true))
                    {
                        item.sortingLayerName = "Default";
                    }
                    BeginCharacterPath(CharacterPathType.DisableReturn, () =>
                    {
                        UserService.UpdatePlayerAction(Business.PlayerActionType.Idle.ToString());
                    });
                    StartCoroutine("FailBackgroundFade", false);
                    break;
            }
        }

        /// <summary>
        /// 秒間タップ数が変更されたときの処理です。
        /// </summary>
        public void OnTapCountPerSecondChanged()
        {
            // Animation freezes only when nobody is tapping and the player is Idle. For example, 0
            // taps while Disabled still animates, and 1 tap while Idle animates.
            PlayerAnimator.DisableAnimation = (UserPlayer.TapCountPerSecond == 0) && (UserPlayer.ActionType == "Idle");

            // Speed tiers: 24 or more taps gives 24, 16–23 gives 16 and 10–15 gives 8, all with
            // the background sprite shown. Below 10, the background is hidden and 6–9 gives 4, 3–5
            // gives 2, and anything lower, including negatives, gives 1. For example, 12 taps
            // gives 8 with the background on.
            if (UserPlayer.TapCountPerSecond >= 10)
            {
                // The activeSelf checks skip calling SetActive when the state would not change.
                if(!PlayerAnimator.BgSprite.gameObject.activeSelf)
                {
                    PlayerAnimator.BgSprite.gameObject.SetActive(true);
                }
                PlayerAnimator.FPSMultiplier = (UserPlayer.TapCountPerSecond >= 24) ? 24f : ((UserPlayer.TapCountPerSecond >= 16) ? 16f : 8f);
            }
            else
            {
                if (PlayerAnimator.BgSprite.gameObject.activeSelf)
                {
                    PlayerAnimator.BgSprite.gameObject.SetActive(false);
                }
                PlayerAnimator.FPSMultiplier = (UserPlayer.TapCountPerSecond >= 6) ? 4f : ((UserPlayer.TapCountPerSecond >= 3) ? 2f : 1f);
            }
        }

        /// <summary>
        /// ポップアースコインが変更されたときに呼び出します。
        /// </summary>
        public void OnPopEarnCoinChanged()
        {
            // The amount is copied into a local first, so the callback credits the value read at
            // trigger time even if PopEarnCoin changes before the effect finishes.
            long amount = UserService.UserPlayer.PopEarnCoin;
            EffectManager.PopCoinEffect(GetCharacterPosition(), amount, () =>
            {
                UserService.EarnCoin(amount, true);
            });
        }

        /// <summary>
        /// マッシブトリガーコインが変更されたときに呼び出します。
        /// </summary>
        public void OnTriggerMassiveCoinChanged()
        {
            // The massive-coin effect runs with no callback, so this handler credits nothing.
            EffectManager.MassiveCoinEffect(null);
        }

        /// <summary>
        /// アースラートリガーが変更されたときに呼び出します。
        /// </summary>
        public void OnTriggerEarnLearningChanged()
        {
            EffectManager.EarnLearningEffect(GetCharacterPosition());
        }

        /// <summary>
        /// ポップラートリガーが変更されたときに呼び出します。
        /// </summary>
        public void OnTriggerPopLearningChanged()
        {
            // Values of zero or below show no effect. The callback reads TriggerPopLearning again
            // when it runs, rather than using a copy taken here.
            if (UserService.UserPlayer.TriggerPopLearning > 0)
            {
                EffectManager.PopLearningEffect(GetCharacterPosition(), UserService.UserPlayer.TriggerPopLearning, () =>
                {
                    UserService.EarnLearning(UserService.UserPlayer.TriggerPopLearning);
                });
            }
        }

        /// <summary>
        /// ポップジェムトリガーが変更されたときに呼び出します。
        /// </summary>
        public void OnTriggerPopGemChanged()
        {
            // Unlike the learning handler, there is no guard against zero or negative values, and
            // the gem amount is read again inside the callback.
            EffectManager.PopGemEffect(GetCharacterPosition(), UserService.UserPlayer.TriggerPopGem, () =>
            {
                UserService.EarnGem(UserService.UserPlayer.TriggerPopGem);
            });
        }
        /// <summary>
        /// バブルテキストトリガーが変更されたときに呼び出します。
        /// </summary>
        public void OnTriggerBubbleTextChanged()
        {
            EffectManager.BubbleTextEffect(GetCharacterPosition(), UserPlayer.TriggerBubbleText, null);
        }

        /// <summary>
        /// 立ち上がるフラグが変更されたときに呼び出します。
        /// </summary>
        public void OnWalkUpFlagChanged()
        {
            // A bubble appears only when the flag turns true and TraderNeverSleep is off. A change
            // to false shows nothing.
            if(!UserService.TraderNeverSleep && UserPlayer.WalkUpFlag)
            {
                EffectManager.BubbleTextEffect(GetCharacterPosition(), UserService.GetTranslatedMessage("Wake up!"), null);
            }
        }

        /// <summary>
        /// バフトリガーが変更されたときに呼び出します。
        /// </summary>
        public void OnTriggerBuffChanged()
        {
            // The buff effect needs MajorTrade to be "Active" with time remaining. It is placed at
            // PlayerSpot, not at the animator position used by the other effects.
            if(UserService.MajorTrade.ActionType == "Active" && UserService.MajorTrade.ActionRemainTime > 0)
            {
                EffectManager.BuffEffect(ViewManager.CharacterListView.PlayerSpot.transform.position, UserService.MajorTrade.ActionRemainTime);
            }
        }

        /// <summary>
        /// アクティブスキルIDが変更されたときに呼び出します。
        /// </summary>
        public void OnActiveSkillIdChanged()
        {
            // The same skill id feeds two effects at the character's position: the bubble first,
            // then the skill effect.
            EffectManager.SkillBubbleEffect(GetCharacterPosition(), UserPlayer.ActiveSkillId, null);
            EffectManager.SkillEffect(GetCharacterPosition(), UserPlayer.ActiveSkillId, null);
        }

        /// <summary>
        /// キャラクターの現在位置を取得します。
        /// </summary>
        /// <returns>キャラクター位置</returns>
        Vector3 GetCharacterPosition()
        {
            // All positional effects use the animator's world position, so they follow the
            // character while it walks.
            return PlayerAnimator.transform.position;
        }

        /// <summary>
        /// フェイル背景を暗転させるコルーチンです。
        /// </summary>
        /// <param name="fadeIn">FadeInかどうか</param>
        /// <returns>コルーチン</returns>
        IEnumerator FailBackgroundFade(bool fadeIn)
        {
            // Fade in steps the alpha through 0.25, 0.5 and 0.75. Fade out steps it through 0.5,
            // 0.25 and 0. Each fade lasts 0.02 s and the steps are 0.5 s apart, so one run takes
            // about 1 s.
            FailBackground.DOFade(fadeIn ? 0.25f : 0.5f, 0.02f);
            yield return new WaitForSeconds(0.5f);
            
            FailBackground.DOFade(fadeIn ? 0.5f : 0.25f, 0.02f);
            yield return new WaitForSeconds(0.5f);

            FailBackground.DOFade(fadeIn ? 0.75f : 0f, 0.02f);
        }

        /// <summary>
        /// アプリケーションがバックグラウンドからフォアグラウンドへ切り替えられたときの処理です。
        /// </summary>
        /// <param name="pause">一時停止やったか</param>
        void OnApplicationPause(bool pause)
        {
            // On resume, unless the player is Disabled, every child renderer goes back to
            // "Default" and the fail background is cleared almost instantly, whatever state a fade
            // was left in.
            if (pause == false)
            {
                if (UserPlayer.ActionType != "Disabled")
                {
                    foreach (var item in GetComponentsInChildren<SpriteRenderer>(true))
                    {
                        item.sortingLayerName = "Default";
                    }
                    FailBackground.DOFade(0f, 0.01f);
                }
            }
        }
    }
}
