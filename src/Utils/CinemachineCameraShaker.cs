using Cinemachine;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// Shakes its virtual camera through the camera's noise: the gains are raised for the given
    /// time, then set back to what they were. A camera without noise does not shake.
    /// </summary>
    public class CinemachineCameraShaker : MonoBehaviour
    {
        private const float ShakeAmplitude = 1.2f;
        private const float ShakeFrequency = 2.0f;

        private CinemachineBasicMultiChannelPerlin _noise;
        private float _defaultAmplitude;
        private float _defaultFrequency;
        private float _shakeTimeLeft;

        public void ShakeCamera(float seconds)
        {
            if (_noise == null)
            {
                _noise = GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                if (_noise == null)
                {
                    return;
                }
                _defaultAmplitude = _noise.m_AmplitudeGain;
                _defaultFrequency = _noise.m_FrequencyGain;
            }

            // A new shake never cuts a longer one short.
            _shakeTimeLeft = Mathf.Max(_shakeTimeLeft, seconds);
            _noise.m_AmplitudeGain = ShakeAmplitude;
            _noise.m_FrequencyGain = ShakeFrequency;
        }

        private void Update()
        {
            if (_shakeTimeLeft > 0)
            {
                _shakeTimeLeft -= Time.deltaTime;
                if (_shakeTimeLeft <= 0)
                {
                    _shakeTimeLeft = 0;
                    _noise.m_AmplitudeGain = _defaultAmplitude;
                    _noise.m_FrequencyGain = _defaultFrequency;
                }
            }
        }
    }
}
