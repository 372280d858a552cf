using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// Plays Frames in turn on the object's RawImage, looping. Real time drives it, so a replay
    /// keeps its pace in slow motion.
    /// </summary>
    public class GifImage : MonoBehaviour
    {
        public Texture[] Frames;
        public int FramesPerSecond = 15;

        private RawImage _image;
        private float _time;

        private void Awake()
        {
            _image = GetComponent<RawImage>();
        }

        private void Update()
        {
            if (Frames == null || Frames.Length == 0 || FramesPerSecond <= 0)
            {
                return;
            }

            _time += Time.unscaledDeltaTime;
            int frame = (int)(_time * FramesPerSecond) % Frames.Length;
            _image.texture = Frames[frame];
        }
    }
}
