using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using IXNETEC.Services;
using IXNETEC.Views;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Managers
{
    /// <summary>
    /// Plays the effects the views ask for: coins, learning, gems and mail popping up where they
    /// are earned, bursts over the screen, speech bubbles, buffs and skills. Each effect is a copy
    /// of its prefab playing a sequence; when the sequence ends, on a later frame, the copy is put
    /// back for reuse and the callback runs (the views credit the currency then).
    /// </summary>
    public class EffectManager : MonoBehaviour
    {
        private const float POP_DURATION = 0.8f;
        private const float POP_HEIGHT = 1f;
        private const float MASSIVE_DURATION = 1.5f;
        private const float BUBBLE_DURATION = 2f;

        [Header("Prefabs")]
        public GameObject CoinPrefab;
        public GameObject LearningPrefab;
        public GameObject GemPrefab;
        public GameObject MailPrefab;
        public GameObject MassiveCoinPrefab;
        public GameObject MassiveGemPrefab;
        public GameObject MassiveLearningPrefab;
        public GameObject BubbleTextPrefab;
        public GameObject BuffPrefab;
        public GameObject SkillPrefab;

        [Header("Parents")]
        public Transform UIEffectParent;

        private Transform _buffEffectParent;
        private readonly List<GameObject> _pool = new List<GameObject>();

        /// <summary>
        /// Buff effects go under the object tagged "BuffEffectParent", where the store finds them
        /// to clear them.
        /// </summary>
        public void Init()
        {
            _buffEffectParent = GameObject.FindGameObjectWithTag("BuffEffectParent").transform;
        }

        public void PopCoinEffect(Vector3 position, long amount, Action callback)
        {
            Play(CoinPrefab, transform, position, "+" + amount.ShortenNumberText(), POP_DURATION, POP_HEIGHT, callback);
        }

        public void PopLearningEffect(Vector3 position, int amount, Action callback)
        {
            Play(LearningPrefab, transform, position, "+" + Converters.ShortenNumberText(amount), POP_DURATION, POP_HEIGHT, callback);
        }

        public void PopGemEffect(Vector3 position, int amount, Action callback)
        {
            Play(GemPrefab, transform, position, "+" + Converters.ShortenNumberText(amount), POP_DURATION, POP_HEIGHT, callback);
        }

        /// <summary>
        /// The gem pop on the screen (position in the canvas).
        /// </summary>
        public void UIPopGemEffect(Vector3 position, int amount, Action callback)
        {
            Play(GemPrefab, UIEffectParent, position, "+" + Converters.ShortenNumberText(amount), POP_DURATION, POP_HEIGHT, callback);
        }

        /// <summary>
        /// Coins earned without a pop of their own (a trader's or the fortune spot's).
        /// </summary>
        public void EarnCoinEffect(Vector3 position)
        {
            Play(CoinPrefab, transform, position, string.Empty, POP_DURATION, POP_HEIGHT, null);
        }

        public void EarnLearningEffect(Vector3 position)
        {
            Play(LearningPrefab, transform, position, string.Empty, POP_DURATION, POP_HEIGHT, null);
        }

        public void PopMailEffect(Vector3 position)
        {
            Play(MailPrefab, transform, position, null, POP_DURATION, POP_HEIGHT, null);
        }

        public void MassiveCoinEffect(Action callback = null)
        {
            Play(MassiveCoinPrefab, UIEffectParent, UIEffectParent.position, null, MASSIVE_DURATION, 0f, callback);
        }

        public void MassiveGemEffect(Action callback = null)
        {
            Play(MassiveGemPrefab, UIEffectParent, UIEffectParent.position, null, MASSIVE_DURATION, 0f, callback);
        }

        public void MassiveLearningEffect(Action callback = null)
        {
            Play(MassiveLearningPrefab, UIEffectParent, UIEffectParent.position, null, MASSIVE_DURATION, 0f, callback);
        }

        public void BubbleTextEffect(Vector3 position, string text, Action callback)
        {
            Play(BubbleTextPrefab, transform, position, text, BUBBLE_DURATION, 0f, callback);
        }

        /// <summary>
        /// Stays at the position for the buff's remaining seconds.
        /// </summary>
        public void BuffEffect(Vector3 position, int duration)
        {
            Play(BuffPrefab, _buffEffectParent, position, null, duration, 0f, null);
        }

        /// <summary>
        /// A bubble with the skill's name.
        /// </summary>
        public void SkillBubbleEffect(Vector3 position, int skillId, Action callback)
        {
            var userService = SC.Resolve<UserService>();
            BubbleTextEffect(position, userService.GetTranslatedMessage(userService.GetPlayerSkill(skillId).Skill.Name), callback);
        }

        /// <summary>
        /// The skill's icon rising from the position.
        /// </summary>
        public void SkillEffect(Vector3 position, int skillId, Action callback)
        {
            var effect = Play(SkillPrefab, transform, position, null, POP_DURATION, POP_HEIGHT, callback);
            var icon = SC.Resolve<UserService>().GetPlayerSkill(skillId).Skill.Icon;
            effect.GetComponentInChildren<SpriteRenderer>().sprite = SC.Resolve<ViewManager>().IconAtlas.GetSprite(icon);
        }

        /// <summary>
        /// Puts an effect away for reuse.
        /// </summary>
        public void Despawn(GameObject effect)
        {
            effect.SetActive(false);
            _pool.Add(effect);
        }

        /// <summary>
        /// Shows a copy of the prefab at the position with the text (none when null): it grows in,
        /// rises by rise over duration seconds, then is despawned and the callback runs.
        /// </summary>
        private GameObject Play(GameObject prefab, Transform parent, Vector3 position, string text, float duration, float rise, Action callback)
        {
            var effect = _pool.FirstOrDefault(x => x.name == prefab.name);
            if (effect != null)
            {
                _pool.Remove(effect);
            }
            else
            {
                effect = Instantiate(prefab);
                effect.name = prefab.name;
            }
            effect.transform.SetParent(parent);
            effect.transform.localPosition = parent.InverseTransformPoint(position);
            effect.transform.localScale = Vector3.zero;
            effect.SetActive(true);
            if (text != null)
            {
                effect.GetComponentInChildren<Text>().text = text;
            }

            var start = effect.transform.localPosition;
            var end = new Vector3(start.x, start.y + rise, start.z);
            effect.GetComponent<SequenceObject>().Sequence = DOTween.Sequence()
                .Append(effect.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack))
                .Append(DOTween.To(() => effect.transform.localPosition, x => effect.transform.localPosition = x, end, duration))
                .AppendCallback(() =>
                {
                    Despawn(effect);
                    if (callback != null)
                    {
                        callback();
                    }
                });
            return effect;
        }
    }
}
