// Stand-in for the Unity engine's rendering components (Unity cannot be had here): nothing is
// drawn; the components hold their values. Sprites are blank placeholders.
namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder image: 100 x 100 pixels, pivot in the middle, one unit across.
    /// </summary>
    public class Sprite : Object
    {
        public Rect textureRect
        {
            get { return new Rect(0f, 0f, 100f, 100f); }
        }

        /// <summary>
        /// In pixels from the bottom left.
        /// </summary>
        public Vector2 pivot
        {
            get { return new Vector2(50f, 50f); }
        }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); }
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// Draws a UI graphic; nothing is drawn here, so it keeps nothing.
    /// </summary>
    public class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha)
        {
        }

        public void SetColor(Color color)
        {
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// Nothing is laid out, so there is nothing to bring up to date.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera of the object tagged MainCamera (made on demand).
        /// </summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); }
        }

        /// <summary>
        /// One world unit a pixel, the world origin in the middle of the screen.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
        }
    }
}
