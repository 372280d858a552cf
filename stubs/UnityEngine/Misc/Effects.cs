// Stand-in for Unity's UnityEngine.ParticleSystem, AudioSource and AudioClip (engine stand-in): effects that
// show and sound nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _duration = 5f;

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration => _system._duration;
        }

        public MainModule main => new MainModule(this);

        /// <summary>
        /// Does nothing here, as do AudioSource.Play and PlayOneShot below; Unity emits particles
        /// or plays sound.
        /// </summary>
        public void Play()
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
