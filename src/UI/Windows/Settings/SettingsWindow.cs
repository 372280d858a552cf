/*
 * Hides BaseWindow's static GetPrefab to give the settings window's prefab path.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.Windows.Settings
{
    public class SettingsWindow : BaseWindow
    {
        public new static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/SettingsWindow");
        }
    }
}
