/*
 * Plays a one-shot effect on start: the audio if there is any, then the required particle system.
 * It destroys the object after the particle system's main duration, even if the audio is longer.
 */
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Utils
{
    public class EffectController : MonoBehaviour
    {
        private void Start()
        {
            var audio = GetComponent<AudioSource>();
            if (audio)
            {
                audio.Play();
            }

            var particleSystem = GetComponent<ParticleSystem>();
            particleSystem.Play();
            
            Destroy(gameObject, particleSystem.main.duration);
        }
    }
}
