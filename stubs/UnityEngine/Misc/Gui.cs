// Stand-in for Unity's UnityEngine.Gizmos, GUI and QualitySettings (engine stand-in): gizmos draw nothing, GUI
// keeps the texts drawn this frame (Host.Gui); the quality level is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }
    }

    public static class GUI
    {
        internal static readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();

        public static void Label(Rect position, string text)
        {
            Shown.Add(text);
        }

        // No one types into it: the text comes back as it was.
        public static string TextArea(Rect position, string text)
        {
            Shown.Add(text);
            return text;
        }
    }

    public static class QualitySettings
    {
        // Unity's six default levels, "Very Low" to "Ultra"; a new project starts at "Medium".
        private const int LevelCount = 6;
        private const int DefaultLevel = 2;
        private static int _level = DefaultLevel;

        static QualitySettings()
        {
            Host.Resetting += () => _level = DefaultLevel;
        }

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void IncreaseLevel(bool applyExpensiveChanges = false)
        {
            _level = Mathf.Min(_level + 1, LevelCount - 1);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges = false)
        {
            _level = Mathf.Max(_level - 1, 0);
        }
    }
}
