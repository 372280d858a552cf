// Stand-in for cakeslice's outline effect (cakeslice.OutlineEffect): keeps the line colours; draws nothing.
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public Color lineColor0 = Color.red;
        public Color lineColor1 = Color.green;

        public void UpdateMaterialsPublicProperties()
        {
        }
    }
}
