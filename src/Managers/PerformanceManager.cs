/*
 * Manages frame rate and quality. PerformanceManager sets a 60 fps target, attaches a
 * QualityManager and toggles an FPS display on demand. QualityManager averages fps over each
 * interval and steps the quality level down or up against two thresholds. It removes itself once
 * quality has settled or keeps swinging.
 */
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers
{

    public class PerformanceManager : MonoBehaviour, IBaseManager {

        private FPSDisplay _fpsDisplay;

        private QualityManager _qualityManager;

        private void Start() {
            Application.targetFrameRate = 60;
            StartFPSControl();
        }

        /// <summary>
        /// The first call adds an enabled display; later calls switch it off and on.
        /// </summary>
        public void SwitchFPS() {
            if (!_fpsDisplay) {
                _fpsDisplay = gameObject.AddComponent<FPSDisplay>();
            } else {
                _fpsDisplay.enabled = !_fpsDisplay.isActiveAndEnabled;
            }
        }

        public void StartFPSControl()
        {
            if (!_qualityManager) {
                _qualityManager = gameObject.AddComponent<QualityManager>();
            }
        }
    }


    public class QualityManager : MonoBehaviour
    {
        public float SecondsToWaitBetweenCalculations = 10.0f;
        public int IterationsWithoutChangesToStop = 6;
        public float LowerFpsThreshold = 30.0f;
        public float UpperFpsThreshold = 55.0f;

        private int _framesCount;
        private float _currentAverageFps;
        private int _stability;
        private bool _lastMovementWasDown;
        private int _flickering;


        void Start()
        {
            StartCoroutine(AdaptQuality());
        }

        void Update()
        {
            UpdateCumulativeAverageFps(1.0f / Time.deltaTime);
        }

        void UpdateCumulativeAverageFps(float newFps)
        {
            _framesCount++;

            // Running mean without storing samples: with an average of 50 after one frame and a
            // new reading of 40, n = 2 gives 50 + (40 - 50) / 2 = 45.
            _currentAverageFps += (newFps - _currentAverageFps) / _framesCount;
        }

        System.Collections.IEnumerator AdaptQuality()
        {
            while (true)
            {
                yield return new WaitForSeconds(SecondsToWaitBetweenCalculations);

                if (_currentAverageFps < LowerFpsThreshold)
                {
                    QualitySettings.DecreaseLevel();
                    _stability--;

                    // Counts direction reversals, and the starting state counts as upward, so the
                    // first decrease already counts. Example: down, up, down gives 1, 2, 3, and
                    // that second decrease destroys the component.
                    if (!_lastMovementWasDown)
                        _flickering++;

                    _lastMovementWasDown = true;

                    if (_flickering > 1)
                        Destroy(this);
                }
                else if (_currentAverageFps > UpperFpsThreshold)
                {
                    QualitySettings.IncreaseLevel();
                    _stability--;

                    if (_lastMovementWasDown)
                        _flickering++;

                    _lastMovementWasDown = false;
                }
                else _stability++;

                // Stability falls with each change and rises on each steady check; from zero,
                // seven steady checks in a row (about 70 s at the default interval) exceed 6 and
                // stop adaptation.
                if (_stability > IterationsWithoutChangesToStop)
                    Destroy(this);

                // The average restarts each interval, so every decision uses only the frames of
                // the last period.
                _framesCount = 0;
                _currentAverageFps = 0;
            }
        }
    }
}
