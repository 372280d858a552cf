// Stand-in for PaperPlaneTools' Rate Box (PaperPlaneTools.RateBox): Show logs the request.
namespace PaperPlaneTools
{
    public class RateBox
    {
        private static RateBox _instance;

        static RateBox()
        {
            UnityEngine.Host.Resetting += () => _instance = null;
        }

        public static RateBox Instance => _instance ?? (_instance = new RateBox());

        public void Show()
        {
            UnityEngine.Debug.Log("RateBox: Show");
        }
    }
}
