// Stand-in for Unity's UnityEngine attributes (engine stand-in): only SerializeField and RequireComponent act.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class TextAreaAttribute : System.Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : System.Attribute
    {
        public System.Type m_Type0;
        public System.Type m_Type1;
        public System.Type m_Type2;

        /// <summary>
        /// Only the one-type constructor exists, so m_Type1 and m_Type2 stay null. Unity also takes
        /// two or three types.
        /// </summary>
        public RequireComponent(System.Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
