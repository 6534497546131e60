using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// The animator of the player in the office; the bg part is the fire behind a fast tapper.
    /// </summary>
    public class PlayerAnimator : FrameAnimator
    {
        public SpriteRenderer BgSprite;
        public SpriteRenderer AccessorySprite;
        public SpriteRenderer HeadSprite;
        public SpriteRenderer BodySprite;

        public override void UpdateSprite()
        {
            BgSprite.sprite = GetCurrentSprite("bg");
            AccessorySprite.sprite = GetCurrentSprite("accessory");
            HeadSprite.sprite = GetCurrentSprite("head");
            BodySprite.sprite = GetCurrentSprite("body");
        }
    }
}
