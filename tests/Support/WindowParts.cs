using ru.alvivex.multiplayer_cars.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Support
{
    /// <summary>
    /// Reads and clicks the named children of an open window, as the player sees and taps them.
    /// </summary>
    public static class WindowParts
    {
        public static string Text(GameObject window, string name) =>
            GameObjectUtils.FindDescendentTransform(window.transform, name).GetComponent<TextMeshProUGUI>().text;

        public static void Click(GameObject window, string name) =>
            GameObjectUtils.FindDescendentTransform(window.transform, name).GetComponent<Button>().onClick.Invoke();

        public static int Order(GameObject window) =>
            GameObjectUtils.FindDescendentTransform(window.transform, "Canvas").GetComponent<Canvas>().sortingOrder;
    }
}
