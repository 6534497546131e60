using System.Linq;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// Plays the named frame animations (AnimationInfo) of a character on its sprite parts: each
    /// part shows the current frame of the track of its name ("bg", "accessory", "head", "body").
    /// </summary>
    public abstract class FrameAnimator : MonoBehaviour
    {
        public AnimationInfo[] AnimationInfos;

        /// <summary>
        /// Plays the frames that many times faster.
        /// </summary>
        public float FPSMultiplier { get; set; } = 1f;

        /// <summary>
        /// Holds the current frame.
        /// </summary>
        public bool DisableAnimation { get; set; }

        private AnimationInfo _current;
        private bool _loop;
        private bool _playing;

        private void Awake()
        {
            foreach (var animationInfo in AnimationInfos)
            {
                animationInfo.Init();
            }
        }

        /// <summary>
        /// The animations are the prefab's; one it lacks is added empty (it shows nothing), as the
        /// scene made on demand adds what the prefab held.
        /// </summary>
        public AnimationInfo GetAnimationInfo(string name)
        {
            var animationInfo = AnimationInfos.FirstOrDefault(x => x.Name == name);
            if (animationInfo == null)
            {
                animationInfo = new AnimationInfo { Name = name, Infos = new AnimationInfo.Info[0] };
                animationInfo.Init();
                AnimationInfos = AnimationInfos.Concat(new[] { animationInfo }).ToArray();
            }
            return animationInfo;
        }

        /// <summary>
        /// Starts the animation from startFrame; without loop it stops on its last frame.
        /// </summary>
        public void Play(string animationName, bool loop = true, int startFrame = 0)
        {
            _current = GetAnimationInfo(animationName);
            _current.Init();
            if (startFrame > 0)
            {
                foreach (var detail in _current.Infos.SelectMany(x => x.Details).Where(x => x.Sprites != null && x.Sprites.Length > 0))
                {
                    detail.ResetFrameByRef(startFrame);
                }
            }
            _loop = loop;
            _playing = true;
            UpdateSprite();
        }

        public void Stop()
        {
            _playing = false;
        }

        private void Update()
        {
            if (_playing && !DisableAnimation)
            {
                _current.AddTime(Time.deltaTime, _loop, FPSMultiplier);
                UpdateSprite();
            }
        }

        /// <summary>
        /// Shows the current frame on the sprite parts.
        /// </summary>
        public abstract void UpdateSprite();

        protected Sprite GetCurrentSprite(string detailName)
        {
            return _current == null ? null : _current.Infos.Select(x => x.GetSprite(detailName)).FirstOrDefault(x => x != null);
        }
    }
}
