/*
 * Eases Time.timeScale toward slow motion, a near stop, or back to normal through DOTween,
 * changing the physics step in proportion to the time scale. Only one tween runs at a time, and a
 * new request kills the previous one.
 */
using UnityEngine;
using UnityEngine.Assertions.Comparers;
using DG.Tweening;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class SlowMotionManager : MonoBehaviour, IBaseManager
    {
        float _defaultFixedDeltaTime;
        float _defaultTimeScale;

        Tweener _currentTween;

        void Start()
        {
            // Captured once, so every tween scales the physics step from the original values.
            _defaultFixedDeltaTime = Time.fixedDeltaTime;
            _defaultTimeScale = Time.timeScale;
        }

        public void EnableSlowMotion(float duration = 1.0f)
        {
            TweenTime(0.05f, duration);
        }

        public void FullStop(float duration = 1.0f)
        {
            TweenTime(0.00001f, duration);
        }

        public void DisableSlowMotion()
        {
            TweenTime(_defaultTimeScale, 0.35f);
        }

        void TweenTime(float timeScale, float time)
        {
            // Tweening to the scale already in effect is skipped; a tween still on its way to
            // another scale stops there.
            if (FloatComparer.AreEqual(Time.timeScale, timeScale, FloatComparer.kEpsilon))
            {
                _currentTween?.Kill();
                return;
            }

            if (_currentTween != null)
            {
                _currentTween.Kill();
                _currentTween = null;
            }

            _currentTween = DOTween.To(() => Time.timeScale,
            value =>
            {
                Time.timeScale = value;
                // Example: with a default step of 0.02 and a scale of 0.05, the step becomes
                // 0.001, which keeps physics updates at the same rate in real time.
                Time.fixedDeltaTime = _defaultFixedDeltaTime * value;
            },
                timeScale,
                time);
        }
    }
}
