// Stand-in for the Unity player's outside world (engine stand-in): the host API used by examples/Host and the tests.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public static event System.Action Resetting;
        public static event System.Action Frame;

        public static string ResourcesPath { get; set; } = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources");
        public static string PlayerPrefsPath { get; set; } = System.IO.Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.json");
        public static List<string> Log { get; } = new List<string>();
        // The real time of one frame (the device's frame rate); Reset puts back 1/60 s.
        public static float FrameTime { get; set; } = 1f / 60f;
        // What OnGUI drew (labels, text areas) in the last frame.
        public static IReadOnlyList<string> Gui => GUI.Shown;

        // Clears all engine state (objects, scenes, time, input, log, reachability, resources and prefs caches), then raises Resetting.
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Random.Generator = new System.Random(0);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.targetFrameRate = -1;
            FrameTime = 1f / 60f;
            GUI.Shown.Clear();
            Log.Clear();
            _nextFrame.Clear();
            Resetting?.Invoke();
        }

        public static void SetScenes(params string[] names)
        {
            Engine.SceneNames.Clear();
            Engine.SceneNames.AddRange(names);
        }

        public static void SetSceneBuilder(string name, System.Action build)
        {
            Engine.SceneBuilders[name] = build;
        }

        // Loads at once (SceneManager.LoadScene waits for the end of the frame).
        public static void LoadScene(string name)
        {
            Engine.LoadSceneNow(name);
        }

        // One frame of FrameTime.
        public static void Step()
        {
            Engine.Step();
        }

        public static void Run(float seconds)
        {
            double end = Time.Unscaled + seconds - 1e-6;
            while (Time.Unscaled < end)
            {
                Engine.Step();
            }
        }

        private static readonly List<System.Action> _nextFrame = new List<System.Action>();

        // For the stand-ins whose answer comes on the next frame: each runs at the next Frame, an exception logged alone.
        internal static void NextFrame(System.Action action)
        {
            _nextFrame.Add(action);
        }

        internal static void RaiseFrame()
        {
            System.Action[] due = _nextFrame.ToArray();
            _nextFrame.Clear();
            foreach (System.Action action in due)
            {
                try
                {
                    action();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            try
            {
                Frame?.Invoke();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        // OnCollisionEnter both ways (to each object and to its rigidbody's object); the contact point is
        // midway between the two, its normal points from the other object to the receiver; b gets -relativeVelocity.
        public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
        {
            Engine.SendCollision(a, b, relativeVelocity);
            Engine.SendCollision(b, a, -relativeVelocity);
        }

        // OnTriggerEnter both ways, each with the other's Collider (null if it has none).
        public static void Trigger(GameObject a, GameObject b)
        {
            Engine.SendToObjectAndBody(a, "OnTriggerEnter", b.GetComponent<Collider>());
            Engine.SendToObjectAndBody(b, "OnTriggerEnter", a.GetComponent<Collider>());
        }

        public static void Click(GameObject go)
        {
            Engine.SendToObject(go, "OnMouseUpAsButton");
        }

        // OnApplicationPause(paused) to every active script.
        public static void ApplicationPause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", false, paused);
        }

        public static void PointerDown(GameObject go)
        {
            Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData()));
        }

        public static void PointerUp(GameObject go)
        {
            Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData()));
        }

        // As EventSystems does: the nearest object, from go up its parents, with an active handler gets the event.
        private static void Pointer<T>(GameObject go, System.Action<T> send)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.Components.ToArray())
                {
                    if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        handled = true;
                        try
                        {
                            send(handler);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                if (handled)
                {
                    return;
                }
            }
        }

        public static void SetAxis(string name, float value)
        {
            Input.Axes[name] = value;
        }

        public static void SetButton(string name, bool down)
        {
            Input.SetButton(name, down);
        }
    }
}
