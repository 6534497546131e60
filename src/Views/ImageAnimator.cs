using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Shows its sprites in turn on the Image of its object, FPS a second, while it is enabled.
    /// </summary>
    public class ImageAnimator : MonoBehaviour
    {
        public Sprite[] Sprites;
        public float FPS = 12f;

        private void OnEnable()
        {
            StartCoroutine(Animate());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private IEnumerator Animate()
        {
            var image = GetComponent<Image>();
            for (var frame = 0; Sprites.Length > 0; frame = (frame + 1) % Sprites.Length)
            {
                image.sprite = Sprites[frame];
                yield return new WaitForSeconds(1f / FPS);
            }
        }
    }
}
