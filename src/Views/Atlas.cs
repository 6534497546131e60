using System.Collections.Generic;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// A sheet of sprites looked up by name. The art is not here, so each name gets a blank
    /// placeholder sprite of that name, the same one each time.
    /// </summary>
    public class Atlas : MonoBehaviour
    {
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            Sprite sprite;
            if (!_sprites.TryGetValue(name, out sprite))
            {
                sprite = new Sprite { name = name };
                _sprites[name] = sprite;
            }
            return sprite;
        }
    }
}
