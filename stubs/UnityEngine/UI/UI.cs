// Stand-in for Unity's UI (Unity cannot be had here): plain components holding their values;
// nothing is drawn or laid out.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>(); }
        }

        /// <summary>
        /// Nothing is drawn, so the fade ends at once.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";

        public int fontSize { get; set; } = 14;

        /// <summary>
        /// One line of fontSize a line of the text (no wrapping here).
        /// </summary>
        public virtual float preferredHeight
        {
            get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;

        /// <summary>
        /// Sizes the image to its sprite.
        /// </summary>
        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = new Vector2(sprite.textureRect.width, sprite.textureRect.height);
        }
    }

    public class RawImage : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        /// <summary>
        /// The listeners a click runs (the scene wired them; here the start or a test does).
        /// </summary>
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : Selectable
    {
        private string _text = "";

        /// <summary>
        /// A new value runs the onValueChanged listeners.
        /// </summary>
        public string text
        {
            get { return _text; }
            set
            {
                if (_text == value)
                    return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>
        /// Nothing scrolls by itself here.
        /// </summary>
        public virtual void StopMovement()
        {
        }
    }

    /// <summary>
    /// Not abstract here, so that an inspector field of this type can be made on demand.
    /// </summary>
    public class LayoutGroup : MonoBehaviour
    {
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class LayoutElement : MonoBehaviour
    {
        public virtual float minHeight { get; set; }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
