using System.Linq;
using IXNETEC.Managers;
using Melsatra;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// The animator of a character of the office (traders and visitors).
    /// </summary>
    public class CharacterAnimator : FrameAnimator
    {
        public SpriteRenderer BgSprite;
        public SpriteRenderer HeadSprite;
        public SpriteRenderer BodySprite;

        /// <summary>
        /// Dresses the animations as a trader: each head frame "trader_&lt;id&gt;_…" becomes the same
        /// frame of traderId, each body frame that of body (of traderId when empty), as
        /// ViewManager names the trader sprites.
        /// </summary>
        public void AssignCharacter(int traderId, string body)
        {
            var atlas = SC.Resolve<ViewManager>().MapAtlas;
            foreach (var info in AnimationInfos.SelectMany(x => x.Infos))
            {
                foreach (var detail in info.Details.Where(x => x.Sprites != null && (x.Name == "head" || x.Name == "body")))
                {
                    var id = detail.Name == "body" && !string.IsNullOrEmpty(body) ? body : traderId.ToString();
                    info.SetDetailSprite(detail.Name, detail.Sprites.Select(x => atlas.GetSprite("trader_" + id + x.name.Substring(x.name.IndexOf('_', 7)))).ToArray());
                }
            }
            UpdateSprite();
        }

        public override void UpdateSprite()
        {
            BgSprite.sprite = GetCurrentSprite("bg");
            HeadSprite.sprite = GetCurrentSprite("head");
            BodySprite.sprite = GetCurrentSprite("body");
        }
    }
}
