using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The animator of the player shown in a panel (PlayerCustomPanelView), on UI images.
    /// </summary>
    public class ImageCharaterAnimator : FrameAnimator
    {
        public Image BgSprite;
        public Image AccessorySprite;
        public Image HeadSprite;
        public Image BodySprite;

        public override void UpdateSprite()
        {
            BgSprite.sprite = GetCurrentSprite("bg");
            AccessorySprite.sprite = GetCurrentSprite("accessory");
            HeadSprite.sprite = GetCurrentSprite("head");
            BodySprite.sprite = GetCurrentSprite("body");
        }
    }
}
