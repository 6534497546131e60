using UnityEngine;

namespace IXNETEC
{
    /// <summary>
    /// A marked place of the office (a seat, a desk, a door, a path node): where a character stands
    /// on the floor grid and the footprint it takes there, as the scene places it.
    /// </summary>
    public class IsoSpot : MonoBehaviour
    {
        public Vector3 Position;
        public Vector3 Size;
    }
}
