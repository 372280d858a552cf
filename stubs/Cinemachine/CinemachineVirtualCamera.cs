// Stand-in for Cinemachine's CinemachineVirtualCamera, LensSettings and its noise stage: the settings are kept, no camera is driven.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int m_Priority = 10;
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 10f };

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        // The pipeline stages are components on the camera's object or its children (a hidden child in Cinemachine).
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>(true);
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }
}
