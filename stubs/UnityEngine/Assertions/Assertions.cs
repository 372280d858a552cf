// Stand-in for Unity's UnityEngine.Assertions.Comparers (FloatComparer) (engine stand-in).
namespace UnityEngine.Assertions.Comparers
{
    /// <summary>
    /// Only the absolute check is here; Unity's class also has AreEqualRelative and serves as an
    /// IEqualityComparer&lt;float&gt;.
    /// </summary>
    public class FloatComparer
    {
        public const float kEpsilon = 0.00001f;

        public static bool AreEqual(float expected, float actual, float error)
        {
            return System.Math.Abs(actual - expected) <= error;
        }
    }
}
