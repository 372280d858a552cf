/*
 * Window type that adds only the Resources path of the DialogWindow prefab.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class DialogWindow : BaseInfoWindow
    {
        public new static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/DialogWindow");
        }
    }
}
