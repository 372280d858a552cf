/*
 * Window type with an empty Init that adds only the Resources path of its prefab.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class WindowsShield : BaseWindow
    {
        public new static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/WindowsShield");
        }
        protected override void Init()
        {
        }
    }
}
