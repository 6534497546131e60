using System.Collections.Generic;
using UnityEngine;

namespace IXNETEC
{
    /// <summary>
    /// An object of the isometric office: a box at Position (its nearest-to-origin corner) with
    /// Size on the floor grid. IsoSortingManager orders the sprites of these boxes so that an
    /// object drawn later stands in front of the ones behind it.
    /// </summary>
    public class IsoObject : MonoBehaviour
    {
        public SpriteRenderer FgSprite;
        public SpriteRenderer BgSprite;
        public SpriteRenderer[] FgSpriteArr;

        [SerializeField]
        private Vector3 _position;

        /// <summary>
        /// Moves the object on the grid; its transform follows on screen (x left-right, y up).
        /// </summary>
        public Vector3 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                transform.localPosition = new Vector3(value.x - value.z, (value.x + value.z) / 2f + value.y, 0f);
            }
        }

        public Vector3 Size;

        /// <summary>
        /// The objects drawn before this one, worked out by IsoSortingManager.CalcDependencies.
        /// </summary>
        public List<IsoObject> BehindObjects = new List<IsoObject>();

        public bool Visited { get; set; }

        public int Depth { get; set; }

        public void AssignSpot(IsoSpot spot)
        {
            Size = spot.Size;
            Position = spot.Position;
        }

        /// <summary>
        /// 1 when the other box lies wholly behind this one on a floor axis (x or z), so this one
        /// is drawn in front of it; -1 when this one lies behind the other; else 0.
        /// </summary>
        public int CompareTo(IsoObject other)
        {
            if (other.Position.x + other.Size.x <= Position.x || other.Position.z + other.Size.z <= Position.z)
                return 1;

            if (Position.x + Size.x <= other.Position.x || Position.z + Size.z <= other.Position.z)
                return -1;

            return 0;
        }
    }
}
