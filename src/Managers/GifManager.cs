/*
 * Records gameplay from the main camera into a GIF and shares it. A Recorder component added in
 * Start captures frames between StartGif and StopGif, and SaveAndShareGif saves them while a
 * blocking window is shown. When the save callback arrives, the file name is stored and sharing
 * runs a tenth of a second later through the native share sheet. After that OnGifSavedAndShared
 * fires and analytics are sent.
 */
using Moments;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class GifManager : MonoBehaviour, IBaseManager
    {

        [HideInInspector] public UnityEvent OnGifSavedAndShared = new UnityEvent();

        /// <summary>
        /// Null until Start has added the recorder.
        /// </summary>
        public Texture[] LastGifFrames {
            get {
                return _currentRecorder != null ? _currentRecorder.Frames : null;
            }
        }
        private Recorder _currentRecorder;
        public int GifWidth = 400;
        public int GifHeight = 400;
        public Material Material;
        public bool AutoAspect;
        private string _lastSavedGifName;

        private void Start()
        {
            _currentRecorder = gameObject.AddComponent<Recorder>();
        }

        /// <summary>
        /// Reconfigures the recorder on every call; this and the other recorder calls need Start to
        /// have run first.
        /// </summary>
        public void StartGif() {
            _currentRecorder.Setup(Camera.main, Material, AutoAspect, GifWidth, GifHeight, 12, 5, 0, 100, 12);
            _currentRecorder.Record();
        }

        public void StopGif()
        {
            _currentRecorder.Pause();
        }

        public void SaveAndShareGif() {
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("share:replay:started"));
            GameManager.instance.Ui.OpenWindow(typeof(BlockWindow)).GetComponent<BlockWindow>().DescriptionText = I2.Loc.LocalizationManager.GetTranslation("Share_replay/Wait");
            _currentRecorder.Save();
            // Subscribed after Save is called; OnGifSaved removes the handler again.
            _currentRecorder.OnFileSaved += OnGifSaved;
        }

        private void OnGifSaved(int id, string fileName)
        {
            // One callback per save: the recorder outlives the level, so a later save must not
            // share again.
            _currentRecorder.OnFileSaved -= OnGifSaved;
            _lastSavedGifName = fileName;
            // Invoke finds the method by its name, so renaming ShareLastSavedGif breaks this call
            // without a compile error.
            Invoke("ShareLastSavedGif", 0.1f);
        }

        private void ShareLastSavedGif() {
            // Closes the blocking window opened in SaveAndShareGif.
            GameManager.instance.Ui.CloseWindow(typeof(BlockWindow));
            NativeShare nativeShare = new NativeShare();

            nativeShare
                          .SetText(I2.Loc.LocalizationManager.GetTranslation("Share_replay/Text"))
                          .SetTitle(I2.Loc.LocalizationManager.GetTranslation("Share_replay/Title"))
                          .SetSubject(I2.Loc.LocalizationManager.GetTranslation("Share_replay/Subject"))
                          .AddFile(_lastSavedGifName, "image/gif")
                          .Share();
            OnGifSavedAndShared.Invoke();
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("share:replay:completed"));
        }
        
    }
}
