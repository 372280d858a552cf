// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup (engine stand-in): they keep their settings.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        private int _sortingOrder;

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;
        private bool _blocksRaycasts = true;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts
        {
            get { return _blocksRaycasts; }
            set { _blocksRaycasts = value; }
        }
    }
}
