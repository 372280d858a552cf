// Stand-in for the Moments GIF recorder (Moments.Recorder): keeps blank frames while recording; Save writes them as an animated GIF (SixLabors.ImageSharp) and reports the file on a later frame.
using System.Collections;
using System.Collections.Generic;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace Moments
{
    public class Recorder : MonoBehaviour
    {
        private int _width = 320;
        private int _height = 200;
        private int _fps = 15;
        private float _bufferSize = 3f;
        private int _repeat;
        private bool _recording;
        private float _time;
        private readonly Queue<Texture> _frames = new Queue<Texture>();

        public System.Action<int, string> OnFileSaved;

        public Texture[] Frames => _frames.ToArray();

        // The tenth argument's meaning is not known from the caller; the stand-in ignores it,
        // and the camera, material, auto aspect and quality, which only shape the image.
        // repeat: -1 plays once, 0 loops for ever, n repeats n times.
        public void Setup(Camera camera, Material material, bool autoAspect, int width, int height, int fps, float bufferSize, int repeat, int quality, int extra)
        {
            _width = width;
            _height = height;
            _fps = fps;
            _bufferSize = bufferSize;
            _repeat = repeat;
            _recording = false;
            _time = 0f;
            _frames.Clear();
        }

        public void Record()
        {
            _recording = true;
        }

        public void Pause()
        {
            _recording = false;
        }

        public void Save()
        {
            if (_frames.Count == 0)
            {
                Debug.LogWarning("Moments: nothing to save");
                return;
            }
            _recording = false;
            StartCoroutine(SaveLater(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif")));
        }

        private IEnumerator SaveLater(string path)
        {
            yield return null;
            using (var gif = new Image<Rgba32>(_width, _height))
            {
                gif.Metadata.GetGifMetadata().RepeatCount = (ushort)(_repeat < 0 ? 1 : _repeat);
                for (int i = 1; i < _frames.Count; i++)
                {
                    gif.Frames.CreateFrame();
                }
                foreach (ImageFrame<Rgba32> frame in gif.Frames)
                {
                    frame.Metadata.GetGifMetadata().FrameDelay = 100 / _fps;
                }
                gif.SaveAsGif(path);
            }
            Debug.Log("Moments: saved " + _frames.Count + " frames of " + _width + "x" + _height + " to " + path);
            if (OnFileSaved != null)
            {
                OnFileSaved(0, path);
            }
        }

        private void Update()
        {
            if (!_recording)
            {
                return;
            }
            _time += Time.unscaledDeltaTime;
            int maxFrames = Mathf.RoundToInt(_bufferSize * _fps);
            while (_time >= 1f / _fps)
            {
                _time -= 1f / _fps;
                _frames.Enqueue(new RenderTexture(_width, _height, 0));
                while (_frames.Count > maxFrames)
                {
                    _frames.Dequeue();
                }
            }
        }
    }
}
