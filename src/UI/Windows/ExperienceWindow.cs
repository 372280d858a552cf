/*
 * Window type with an empty Init that adds only the Resources path of its prefab.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class ExperienceWindow : BaseWindow
    {
        public new static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/ExperienceWindow");
        }
        protected override void Init()
        {
        }
    }
}
