// Stand-in for the Unity engine's Resources (Unity cannot be had here): the assets are not
// written, so each path loads a blank placeholder object.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> _assets = new Dictionary<string, GameObject>();

        /// <summary>
        /// An empty game object named after the path's last part, kept out of the scene (as an
        /// asset is); Instantiate puts a copy into it. The same path gives the same object.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject asset;
            if (!_assets.TryGetValue(path, out asset))
            {
                asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { isAsset = true };
                EngineLoop.objects.Remove(asset);
                _assets[path] = asset;
            }
            return asset;
        }
    }
}
