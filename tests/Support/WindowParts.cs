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
        public static Transform Part(GameObject window, string name) => GameObjectUtils.FindDescendentTransform(window.transform, name);

        public static string Text(GameObject window, string name) => Part(window, name).GetComponent<TextMeshProUGUI>().text;

        public static void Click(GameObject window, string name) => Part(window, name).GetComponent<Button>().onClick.Invoke();

        public static int Order(GameObject window) => Part(window, "Canvas").GetComponent<Canvas>().sortingOrder;

        public static bool Shown(GameObject window, string name) => Part(window, name).gameObject.activeSelf;
    }
}
