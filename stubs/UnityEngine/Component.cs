// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine stand-in).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject GameObjectRef;

        public GameObject gameObject => GameObjectRef;
        public Transform transform => GameObjectRef.transform;

        public override string name
        {
            get { return GameObjectRef.name; }
            set { GameObjectRef.name = value; }
        }

        public bool CompareTag(string tag) => GameObjectRef.CompareTag(tag);
        public T GetComponent<T>() => GameObjectRef.GetComponent<T>();
        public T[] GetComponents<T>() => GameObjectRef.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GameObjectRef.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => GameObjectRef.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    if (this is MonoBehaviour mb)
                    {
                        Engine.Refresh(mb);
                    }
                }
            }
        }

        internal bool EnabledSilently
        {
            set { _enabled = value; }
        }

        public bool isActiveAndEnabled => this is MonoBehaviour mb ? mb.EnabledCalled : _enabled && gameObject.activeInHierarchy && gameObject.IsLive;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool EnabledCalled;
        internal bool Started;
        internal int Seq;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || !gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Only the Coroutine overload exists. Unity also stops a coroutine by method name or by
        /// IEnumerator.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.Owner == this)
            {
                routine.Stopped = true;
            }
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke { Owner = this, Method = methodName, At = Time.time + time });
        }

        /// <summary>
        /// Only the no-argument form exists. Unity also has CancelInvoke(string) for a single
        /// method.
        /// </summary>
        public void CancelInvoke()
        {
            Engine.Invokes.RemoveAll(i => i.Owner == this);
        }
    }
}
