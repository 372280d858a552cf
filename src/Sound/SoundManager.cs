using ru.alvivex.multiplayer_cars.Constants;
using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Sound
{
    /// <summary>
    /// Plays interface sounds from Resources/Sounds/UI, one clip per SoundType name. A clip that
    /// is not there plays nothing.
    /// </summary>
    public class SoundManager : MonoBehaviour, IBaseManager
    {
        private AudioSource _uiSource;

        private void Awake()
        {
            _uiSource = gameObject.AddComponent<AudioSource>();
        }

        public void PlaySoundUI(SoundType soundType)
        {
            var clip = Resources.Load<AudioClip>("Sounds/UI/" + soundType);
            if (clip)
            {
                _uiSource.PlayOneShot(clip);
            }
        }
    }
}
