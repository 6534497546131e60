// Stand-in for the Unity engine's Transform and RectTransform (Unity cannot be had here): parent
// and ordered children, local position, rotation (as Euler angles) and scale. Nothing is laid out:
// the world position adds the parents' positions and scales, rotation left out.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Where an object sits and which objects are its children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Vector3 localEulerAngles { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation
        {
            get { return new Quaternion(localEulerAngles); }
            set { localEulerAngles = value.euler; }
        }

        /// <summary>
        /// The Euler angles of the parents added to this one's.
        /// </summary>
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : new Quaternion(Add(_parent.rotation.euler, localEulerAngles)); }
            set { localEulerAngles = _parent == null ? value.euler : value.euler - _parent.rotation.euler; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// Moves this under p (null: a root), last among its children; the local values stay.
        /// Moving under an inactive parent deactivates it in the hierarchy, and back.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (p == _parent)
                return;

            var was = gameObject.activeInHierarchy;
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = p;
            if (p != null)
                p._children.Add(this);
            if (was != gameObject.activeInHierarchy)
                EngineLoop.ActivationChanged(gameObject, !was);
        }

        public void SetAsFirstSibling()
        {
            if (_parent != null && _parent._children.Remove(this))
                _parent._children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (_parent != null && _parent._children.Remove(this))
                _parent._children.Add(this);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var offset = position - this.position;
            var scale = lossyScale;
            return new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }

        /// <summary>
        /// The children as they are now; moving them meanwhile does not disturb the walk.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        internal void DetachFromParent()
        {
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = null;
        }

        private Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Scale(_parent.lossyScale, localScale); }
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            return Add(position, Scale(lossyScale, point));
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    /// <summary>
    /// The transform of every object here. The anchored position is the local position's x and y
    /// (anchors together); the other values are held as set.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }

        /// <summary>
        /// The size, placed around the pivot.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal void CopyFrom(RectTransform other)
        {
            localPosition = other.localPosition;
            localEulerAngles = other.localEulerAngles;
            localScale = other.localScale;
            sizeDelta = other.sizeDelta;
            pivot = other.pivot;
            anchorMin = other.anchorMin;
            offsetMin = other.offsetMin;
            offsetMax = other.offsetMax;
        }
    }
}
