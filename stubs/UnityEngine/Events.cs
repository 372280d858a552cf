// Stand-in for Unity's UnityEngine.Events (engine stand-in): UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are called in the order added, but, as Unity's, not one whose target is a
    // destroyed object; an exception goes to the caller.
    public abstract class UnityEventBase
    {
        internal readonly List<System.Delegate> Listeners = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        protected void Add(System.Delegate d)
        {
            Listeners.Add(d);
        }

        // Every occurrence of the listener, as Unity removes them.
        protected void Remove(System.Delegate d)
        {
            Listeners.RemoveAll(l => l.Equals(d));
        }

        protected void Call(System.Action<System.Delegate> call)
        {
            foreach (System.Delegate d in Listeners.ToArray())
            {
                if (!(d.Target is Object target) || target)
                {
                    call(d);
                }
            }
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Call(d => ((UnityAction)d)());
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Call(d => ((UnityAction<T0>)d)(arg0));
    }

    [System.Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1) => Call(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }
}
