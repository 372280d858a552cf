// Stand-in for the Unity player loop (engine stand-in): messages, frames, coroutines, invokes, Instantiate, Destroy, scenes.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class PendingInvoke
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal float At;
        }

        private struct PendingDestroy
        {
            internal Object Target;
            internal double At;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> Destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(System.Type, string, int), MethodInfo> MethodCache = new Dictionary<(System.Type, string, int), MethodInfo>();
        private static readonly Dictionary<System.Type, int> OrderCache = new Dictionary<System.Type, int>();
        private static MonoBehaviour[] _sorted;
        private static int _seq;

        internal static readonly List<string> SceneNames = new List<string>();
        internal static readonly Dictionary<string, System.Action> SceneBuilders = new Dictionary<string, System.Action>();
        internal static SceneData ActiveScene = new SceneData("");
        internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static string PendingScene;

        // Every object of the old world now compares equal to null (no messages are sent).
        internal static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.Components.ForEach(c => c.Destroyed = true);
                go.Destroyed = true;
            }
            Objects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Behaviours.Clear();
            Destroys.Clear();
            _sorted = null;
            SceneNames.Clear();
            SceneBuilders.Clear();
            ActiveScene = new SceneData("");
            DontDestroyScene = new SceneData("DontDestroyOnLoad");
            PendingScene = null;
        }

        // ---- messages ----

        // The method of that name through the class hierarchy, private ones included, most derived first;
        // one taking argCount arguments, or none.
        private static MethodInfo FindMethod(System.Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (MethodCache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (System.Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (n == argCount || n == 0) && (found == null || n > 0))
                    {
                        found = m;
                    }
                }
            }
            MethodCache[key] = found;
            return found;
        }

        internal static bool HasMethod(MonoBehaviour b, string name, int argCount)
        {
            return FindMethod(b.GetType(), name, argCount) != null;
        }

        // Calls the message if the script has it; an exception is logged and play goes on.
        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (System.ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // To every script on an active, live object (Unity sends physics and mouse messages to disabled scripts too).
        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            if (go == null || !go.IsLive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb)
                {
                    Send(mb, name, args);
                }
            }
        }

        internal static void Added(Component c, bool refresh = true)
        {
            if (c is MonoBehaviour mb)
            {
                mb.Seq = ++_seq;
                Behaviours.Add(mb);
                _sorted = null;
                if (refresh)
                {
                    Refresh(mb);
                }
            }
        }

        // Brings the scripts of an object and its children in line with their state: Awake once active,
        // OnEnable / OnDisable as enabled and active change; deactivation stops coroutines.
        internal static void Refresh(GameObject go)
        {
            if (go.Destroyed)
            {
                return;
            }
            foreach (Component c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Refresh(mb);
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(MonoBehaviour b)
        {
            GameObject go = b.GameObjectRef;
            if (b.Destroyed || go == null)
            {
                return;
            }
            if (!b.Awoken && go.IsLive && go.activeInHierarchy)
            {
                b.Awoken = true;
                Send(b, "Awake");
            }
            bool active = go.IsLive && go.activeInHierarchy && !b.Destroyed;
            bool on = b.Awoken && active && b.enabled;
            if (on && !b.EnabledCalled)
            {
                b.EnabledCalled = true;
                Send(b, "OnEnable");
            }
            else if (!on && b.EnabledCalled)
            {
                b.EnabledCalled = false;
                Send(b, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(b);
            }
        }

        /// <summary>
        /// Script order comes from any attribute whose type is named ScriptOrder, read through its
        /// Order field, and is 0 when there is none. Unity instead reads DefaultExecutionOrder or
        /// the project's script order settings. Equal orders fall back to Seq, the order in which
        /// Added saw the scripts, which Unity does not promise.
        /// </summary>
        private static int OrderOf(System.Type type)
        {
            if (!OrderCache.TryGetValue(type, out int order))
            {
                foreach (object a in type.GetCustomAttributes(true))
                {
                    if (a.GetType().Name == "ScriptOrder")
                    {
                        order = (int)a.GetType().GetField("Order").GetValue(a);
                    }
                }
                OrderCache[type] = order;
            }
            return order;
        }

        private static MonoBehaviour[] Sorted()
        {
            if (_sorted == null)
            {
                Behaviours.RemoveAll(b => b.Destroyed);
                List<MonoBehaviour> list = new List<MonoBehaviour>(Behaviours);
                list.Sort((a, b) =>
                {
                    int c = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
                    return c != 0 ? c : a.Seq.CompareTo(b.Seq);
                });
                _sorted = list.ToArray();
            }
            return _sorted;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in Sorted())
            {
                if (b.EnabledCalled && !b.Started && !b.Destroyed)
                {
                    b.Started = true;
                    if (Send(b, "Start") is IEnumerator routine && b.EnabledCalled)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
        }

        // To every enabled, started script on an active object, in script order.
        internal static void Broadcast(string name, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour b in Sorted())
            {
                if (b.EnabledCalled && (b.Started || !startedOnly) && !b.Destroyed)
                {
                    Send(b, name, args);
                }
            }
        }

        // ---- frames ----

        internal static void Step()
        {
            float dt = Host.FrameTime;
            Time.frameCount++;
            Time.UnscaledDelta = dt;
            Time.Unscaled += dt;
            Time.Delta = dt * Time.timeScale;
            double target = Time.Now + Time.Delta;
            RunStarts();
            Time.InFixedStep = true;
            // Every fixed step that fits into the frame runs, however large the frame time. Unity
            // caps this catch-up at Time.maximumDeltaTime. The 1e-6 slack lets, for example, five
            // 0.02 s steps fill a 0.1 s frame despite rounding.
            while (Time.FixedNow + Time.fixedDeltaTime <= target + 1e-6)
            {
                Time.FixedNow += Time.fixedDeltaTime;
                Broadcast("FixedUpdate", true);
            }
            Time.InFixedStep = false;
            Time.Now = target;
            RunStarts();
            Broadcast("Update", true);
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate", true);
            Host.RaiseFrame();
            GUI.Shown.Clear();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, once for
            // the Layout event and once for Repaint, plus once for each input event.
            Broadcast("OnGUI", true);
            RunCoroutines(true);
            // Scheduled destroys take effect only after the end-of-frame coroutines, so those
            // coroutines still see the objects alive. Unity destroys them after the Update loop
            // and before rendering, so a WaitForEndOfFrame coroutine there already sees them gone.
            RunDestroys();
            if (PendingScene != null)
            {
                string scene = PendingScene;
                PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke inv in Invokes.ToArray())
            {
                if (Invokes.Contains(inv) && Time.Now + 1e-5 >= inv.At)
                {
                    Invokes.Remove(inv);
                    if (!inv.Owner)
                    {
                        continue;
                    }
                    if (!HasMethod(inv.Owner, inv.Method, 0))
                    {
                        Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                        continue;
                    }
                    Send(inv.Owner, inv.Method);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { Owner = owner };
            c.Stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines)
            {
                if (c.Owner == (object)owner)
                {
                    c.Stopped = true;
                }
            }
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Advance(Coroutine c)
        {
            while (true)
            {
                if (c.Stopped || !c.Owner)
                {
                    c.Done = true;
                    return;
                }
                IEnumerator top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    c.Done = true;
                    return;
                }
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        c.Done = true;
                        // A coroutine waiting on this one (yield return StartCoroutine(...)) goes on at once.
                        foreach (Coroutine waiter in Coroutines.ToArray())
                        {
                            if (waiter.WaitFor == c && !waiter.Done)
                            {
                                waiter.WaitFor = null;
                                Advance(waiter);
                            }
                        }
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                // Any other yielded value, null included, resumes on a later frame's Update pass.
                // Unity waits for the fixed step on WaitForFixedUpdate and for completion on an
                // AsyncOperation, and neither is recognised here.
                c.ResumeFrame = Time.frameCount + 1;
                c.ResumeAt = double.NegativeInfinity;
                c.Realtime = false;
                c.EndOfFrame = y is WaitForEndOfFrame;
                c.WaitFor = y as Coroutine;
                if (y is WaitForSeconds w)
                {
                    c.ResumeAt = Time.Now + w.Seconds;
                }
                else if (y is WaitForSecondsRealtime r)
                {
                    c.ResumeAt = Time.Unscaled + r.Seconds;
                    c.Realtime = true;
                }
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Done)
                {
                    continue;
                }
                if (c.Stopped || !c.Owner)
                {
                    c.Done = true;
                    continue;
                }
                bool ready;
                if (c.EndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (endOfFrame)
                {
                    ready = false;
                }
                else if (c.WaitFor != null)
                {
                    ready = c.WaitFor.Done;
                }
                else
                {
                    ready = Time.frameCount >= c.ResumeFrame && (c.Realtime ? Time.Unscaled : Time.Now) + 1e-5 >= c.ResumeAt;
                }
                if (ready)
                {
                    Advance(c);
                }
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj)
            {
                Destroys.Add(new PendingDestroy { Target = obj, At = Time.Now + t });
            }
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy d in Destroys.ToArray())
            {
                if (Time.Now + 1e-5 >= d.At)
                {
                    Destroys.Remove(d);
                    DestroyNow(d.Target);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Retire(mb, true);
                    Retire(mb, false);
                }
                c.gameObject.Components.Remove(c);
                c.Destroyed = true;
            }
            else
            {
                obj.Destroyed = true;
            }
        }

        private static void Retire(MonoBehaviour mb, bool disable)
        {
            if (disable && mb.EnabledCalled)
            {
                mb.EnabledCalled = false;
                Send(mb, "OnDisable");
            }
            else if (!disable)
            {
                if (mb.Awoken)
                {
                    Send(mb, "OnDestroy");
                }
                StopCoroutines(mb);
                Invokes.RemoveAll(i => i.Owner == (object)mb);
                Behaviours.Remove(mb);
                _sorted = null;
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.Children.ToArray())
            {
                Collect(child.gameObject, into);
            }
        }

        private static void DestroyTree(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (bool disable in new[] { true, false })
            {
                foreach (GameObject go in all)
                {
                    foreach (Component c in go.Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.Destroyed)
                        {
                            Retire(mb, disable);
                        }
                    }
                }
            }
            root.transform.parent?.Children.Remove(root.transform);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.Components)
                {
                    c.Destroyed = true;
                }
                go.Destroyed = true;
                Objects.Remove(go);
            }
        }

        // ---- instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!original)
            {
                throw new System.ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a component can be cloned. Unity's Instantiate also copies
            // other objects such as a ScriptableObject, which throws ArgumentException here.
            if (source == null)
            {
                throw new System.ArgumentException("Instantiate of " + original.GetType().Name + " is not supported by the engine stand-in.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyComponent(c, (Component)pair.Value, map);
                }
            }
            Transform t = clone.transform;
            if (parent != null)
            {
                t.AttachTo(parent);
            }
            else
            {
                clone.SceneData = ActiveScene;
            }
            if (world)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Refresh(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name, null);
            g.tag = source.tag;
            g.layer = source.layer;
            g.SetActiveSilently(source.activeSelf);
            map[source] = g;
            Transform st = source.transform;
            if (st is RectTransform)
            {
                g.AddComponent<RectTransform>();
                CopyFields(st, g.transform, typeof(RectTransform), map, 0);
            }
            Transform gt = g.transform;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            map[st] = gt;
            foreach (Component c in source.Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)System.Activator.CreateInstance(c.GetType(), true);
                copy.GameObjectRef = g;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).EnabledSilently = b.enabled;
                }
                g.Components.Add(copy);
                map[c] = copy;
                Added(copy, false);
            }
            foreach (Transform child in st.Children)
            {
                CloneTree(child.gameObject, map).transform.AttachTo(gt);
            }
            return g;
        }

        private static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            CopyFields(source, target, source.GetType(), map, 0);
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static bool IsEngineBase(System.Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(System.ValueType);
        }

        // Unity's serialized fields: public non-readonly or [SerializeField]. The stand-ins' own built-in
        // components (types of this assembly) keep every field, as Unity keeps a built-in's native state.
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(System.NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static void CopyFields(object source, object target, System.Type type, Dictionary<Object, Object> map, int depth)
        {
            for (System.Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool builtIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (builtIn ? f.IsInitOnly || f.IsDefined(typeof(System.NonSerializedAttribute), false) : !IsSerialized(f))
                    {
                        continue;
                    }
                    // A UnityEvent field is never copied. The clone keeps its own event, or gets a
                    // fresh empty one if it had none, so persistent listeners set on the original
                    // are lost. Unity copies an event's persistent listeners to the clone.
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        if (f.GetValue(target) == null && !f.FieldType.IsAbstract)
                        {
                            f.SetValue(target, System.Activator.CreateInstance(f.FieldType, true));
                        }
                        continue;
                    }
                    if (TryCopy(f.GetValue(source), f.FieldType, map, depth, out object copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        internal static bool IsPlainSerializable(System.Type t)
        {
            return t.IsDefined(typeof(System.SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsArray && t != typeof(string)
                && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
                && !typeof(System.Delegate).IsAssignableFrom(t);
        }

        private static bool TryCopy(object value, System.Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A null field stays null in the clone. Unity never keeps null in a field of a plain
            // [Serializable] class type and gives the clone a fresh instance instead.
            if (value == null || value is string || value is System.ValueType && !(value is ISerializationCallbackReceiver))
            {
                return !typeof(System.Delegate).IsAssignableFrom(type);
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            if (value is System.Array array && array.Rank == 1)
            {
                System.Array a = System.Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    a.SetValue(TryCopy(item, a.GetType().GetElementType(), map, depth, out object c) ? c : item, i);
                }
                copy = a;
                return true;
            }
            // The copy is built from the value's runtime type, so a subclass stored in a
            // base-typed field stays a subclass. Unity serializes by the field's declared type and
            // would cut the value down to that type.
            System.Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)System.Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    list.Add(TryCopy(item, vt.GetGenericArguments()[0], map, depth, out object c) ? c : item);
                }
                copy = list;
                return true;
            }
            if (IsPlainSerializable(vt) && depth < 10)
            {
                (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                object n = vt.IsValueType || vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) == null
                    ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt)
                    : System.Activator.CreateInstance(vt, true);
                CopyFields(value, n, vt, map, depth + 1);
                (n as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                copy = n;
                return true;
            }
            return false;
        }

        // ---- scenes ----

        internal static void LoadSceneNow(string name)
        {
            int index = SceneNames.IndexOf(name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (go && go.transform.parent == null && go.SceneData != null && go.SceneData != DontDestroyScene)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = new SceneData(name);
            if (SceneBuilders.TryGetValue(name, out System.Action build))
            {
                try
                {
                    build();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // ---- host events ----

        internal static void SendCollision(GameObject self, GameObject other, Vector3 relativeVelocity)
        {
            // The contact point is simply the midpoint of the two transforms, and the normal
            // points from other toward self. Unity reports the physics engine's real contact
            // points and normals.
            Vector3 normal = (self.transform.position - other.transform.position).normalized;
            Collision collision = new Collision(other, relativeVelocity,
                new ContactPoint((self.transform.position + other.transform.position) * 0.5f, normal));
            SendToObjectAndBody(self, "OnCollisionEnter", collision);
        }

        internal static void SendToObjectAndBody(GameObject go, string name, object arg)
        {
            SendToObject(go, name, arg);
            Rigidbody body = go.GetComponentInParent<Rigidbody>();
            if (body != null && body.gameObject != go)
            {
                SendToObject(body.gameObject, name, arg);
            }
        }
    }
}
