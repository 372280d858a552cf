// Stand-in for the Moments GIF recorder (Moments.Recorder): keeps blank frames while recording; Save reports a file on a later frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Moments
{
    public class Recorder : MonoBehaviour
    {
        private int _width = 320;
        private int _height = 200;
        private int _fps = 15;
        private float _bufferSize = 3f;
        private bool _recording;
        private float _time;
        private readonly Queue<Texture> _frames = new Queue<Texture>();

        public System.Action<int, string> OnFileSaved;

        public Texture[] Frames => _frames.ToArray();

        // The tenth argument's meaning is not known from the caller; the stand-in ignores it,
        // and the camera, material, auto aspect, repeat and quality, which only shape the image.
        public void Setup(Camera camera, Material material, bool autoAspect, int width, int height, int fps, float bufferSize, int repeat, int quality, int extra)
        {
            _width = width;
            _height = height;
            _fps = fps;
            _bufferSize = bufferSize;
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
