// Stand-in for the game's install-attribution service over the Adjust SDK (cannot be had here).
using UnityEngine;

namespace IXNETEC.Services
{
    public class AdjustService
    {
        public void Init()
        {
            Debug.Log("attribution: no attribution service here");
        }
    }
}
