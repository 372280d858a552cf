// Stand-in for Unity's UnityEngine.Animation, AnimationState and AnimationClip (engine stand-in): a clip plays
// for its length in scaled time and animates nothing. The art is not here, so an Animation starts with no
// clips; AddClip gives it some.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Unity computes the length from the clip's curves; here it is simply set.
        public float length { get; set; }
    }

    public class AnimationState
    {
        private readonly AnimationClip _clip;

        internal AnimationState(string name, AnimationClip clip, bool enabled)
        {
            this.name = name;
            _clip = clip;
            this.enabled = enabled;
        }

        public string name { get; }
        public bool enabled { get; }
        public float length => _clip.length;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private List<string> _names = new List<string>();
        private List<AnimationClip> _clips = new List<AnimationClip>();
        private string _playing;
        private float _startTime;

        public void AddClip(AnimationClip clip, string newName)
        {
            int index = _names.IndexOf(newName);
            if (index >= 0)
            {
                _clips[index] = clip;
                return;
            }
            _names.Add(newName);
            _clips.Add(clip);
        }

        public int GetClipCount()
        {
            return _clips.Count;
        }

        // A clip plays until its length has passed.
        public bool isPlaying
        {
            get
            {
                int index = _playing == null ? -1 : _names.IndexOf(_playing);
                return index >= 0 && Time.time - _startTime < _clips[index].length;
            }
        }

        // Plays the first clip.
        public bool Play()
        {
            return _names.Count > 0 && Play(_names[0]);
        }

        // Plays the named clip from its start, stopping the others; false when there is no such clip.
        public bool Play(string animation)
        {
            if (animation == null || !_names.Contains(animation))
            {
                return false;
            }
            _playing = animation;
            _startTime = Time.time;
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            bool playing = isPlaying;
            List<AnimationState> states = new List<AnimationState>();
            for (int i = 0; i < _names.Count; i++)
            {
                states.Add(new AnimationState(_names[i], _clips[i], playing && _names[i] == _playing));
            }
            return states.GetEnumerator();
        }
    }
}
