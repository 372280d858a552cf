/*
 * Points the Cinemachine view at a chosen car, switching between two virtual cameras on every
 * target change, and shakes the active camera when the target takes damage. addTarget moves the
 * Health.OnDamaged listener to the new target, and OnDestroy removes it from the last one.
 * IncreaseFieldOfView tweens the orthographic size of whichever camera is active at the time.
 */
using Cinemachine;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
    public class LevelCameraManager : MonoBehaviour
    {
        public float MinShakeTime = 0.25f;
        public float MaxShakeTime = 1f;

        CinemachineVirtualCamera _currentVirtualCamera;

        CinemachineVirtualCamera _mainVirtualCamera1;
        CinemachineVirtualCamera _mainVirtualCamera2;

        GameObject _target;

        void Awake()
        {
            // Both cameras are found by name under the scene root; addTarget and
            // IncreaseFieldOfView expect both to exist.
            _mainVirtualCamera1 = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("MainVirtualCamera1").GetComponent<CinemachineVirtualCamera>();
            _mainVirtualCamera2 = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("MainVirtualCamera2").GetComponent<CinemachineVirtualCamera>();
        }

        void OnDestroy()
        {
            if (_target != null)
            {
                _target.GetComponent<Health>().OnDamaged.RemoveListener(OnDamagedEvent);
            }
        }

        public void addTarget(GameObject target)
        {
            CinemachineVirtualCamera prevVirtualCamera;
            // The cameras alternate: the first call, with no current camera yet, picks
            // MainVirtualCamera1, the next picks MainVirtualCamera2, and so on.
            if (_currentVirtualCamera == _mainVirtualCamera1)
            {
                _currentVirtualCamera = _mainVirtualCamera2;
                prevVirtualCamera = _mainVirtualCamera1;
            }
            else
            {
                _currentVirtualCamera = _mainVirtualCamera1;
                prevVirtualCamera = _mainVirtualCamera2;
            }

            if (_target != null)
            {
                _target.GetComponent<Health>().OnDamaged.RemoveListener(OnDamagedEvent);
            }
            _target = target;
            _currentVirtualCamera.Follow = _target.transform;
            _currentVirtualCamera.LookAt = _target.transform;

            // The new camera gets the highest possible priority and the old one the lowest, and
            // only the new one is left active.
            prevVirtualCamera.Priority = int.MinValue;
            _currentVirtualCamera.Priority = int.MaxValue;

            prevVirtualCamera.gameObject.SetActive(false);
            _currentVirtualCamera.gameObject.SetActive(true);

            // The damage listener moves from the old target to the new one.
            _target.GetComponent<Health>().OnDamaged.AddListener(OnDamagedEvent);
        }

        public void IncreaseFieldOfView(float delta)
        {
            if (_currentVirtualCamera == _mainVirtualCamera1)
            {
                // The end value is read once here, so the active camera's orthographic size moves
                // by delta over one second.
                DOTween.To(
                    () => _mainVirtualCamera1.m_Lens.OrthographicSize,
                    (newSize) => _mainVirtualCamera1.m_Lens.OrthographicSize = newSize,
                    _mainVirtualCamera1.m_Lens.OrthographicSize + delta,
                    1);
            }
            else
            {
                DOTween.To(
                    () => _mainVirtualCamera2.m_Lens.OrthographicSize,
                    (newSize) => _mainVirtualCamera2.m_Lens.OrthographicSize = newSize,
                    _mainVirtualCamera2.m_Lens.OrthographicSize + delta,
                    1);
            }
        }

        void OnDamagedEvent(int deltaHealth)
        {
            // Shake time grows linearly with the share of MaxHealth lost. Example: with the
            // defaults 0.25 and 1, losing 25 of 100 health gives 0.25 + 0.75 × 0.25 = 0.4375.
            float shakeTime = MinShakeTime + (MaxShakeTime - MinShakeTime) * ((float)deltaHealth / (float)_target.GetComponent<Health>().MaxHealth);

            _currentVirtualCamera.GetComponent<CinemachineCameraShaker>().ShakeCamera(shakeTime);
        }
    }
}
