// Stand-in for Unity's UnityEngine.Resources and ScriptableObject (engine stand-in): prefabs and data from JSON files.
//
// Prefab JSON, <Host.ResourcesPath>/<path>.json, read by Resources.Load<GameObject>("<path>"):
//   { "name": "Car", "active": true, "tag": "Car", "layer": 9,
//     "position": [0, 1, 0], "rotation": [0, 90, 0], "scale": [1, 1, 1],      (local; rotation in Euler degrees)
//     "components": [ { "type": "BattleCar", "fields": { "Speed": 5, "Wheels": ["Body/Wheel FL"] } } ],
//     "children": [ { ...the same shape... } ] }
// Only "name" is required; "active" defaults to true. Transform always exists.
// "type": a Component class name unique among the loaded assemblies, or its full name. A type already
// added through [RequireComponent] is reused rather than added twice.
// "fields": set by name (any field of the class or its bases, else a settable property): numbers, strings,
// bools, enums by name, arrays and lists, nested [Serializable] objects as JSON objects, Unity structs
// (Vector2, Vector3, Quaternion, Color) as [x, y, z...] in field order or as {"x": ..}.
// A GameObject or component value (also inside arrays, lists and nested objects) is a string:
//   "res:Prefabs/Bullets/FireBall"  another prefab from Resources (a component value: that prefab root's component);
//   "Body/Wheel FL"                 an object inside this prefab, names joined by '/' from the prefab root;
//   ""                              the prefab root itself.
// A loaded prefab is an inactive template outside any scene: its scripts get no messages until instantiated.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(System.Type type)
        {
            return (ScriptableObject)System.Activator.CreateInstance(type, true);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, System.Type> TypeCache = new Dictionary<string, System.Type>();

        internal static void Reset()
        {
            foreach (Object asset in Cache.Values)
            {
                asset.Destroyed = true;
            }
            Cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // Art (sprites, textures, sounds, materials) is not there: null, as Unity answers for a missing asset.
        private static Object Load(string path, System.Type type)
        {
            bool prefab = type == typeof(GameObject) || type == typeof(Object);
            if (!prefab && !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return null;
            }
            string key = type.FullName + ":" + path;
            if (Cache.TryGetValue(key, out Object cached))
            {
                return cached;
            }
            string file = Path.Combine(Host.ResourcesPath, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string text = File.ReadAllText(file);
            if (prefab)
            {
                return new PrefabLoader(path, key).Load(JObject.Parse(text));
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            Cache[key] = asset;
            JsonUtility.FromJsonOverwrite(text, asset);
            return asset;
        }

        internal static System.Type FindComponentType(string name)
        {
            if (TypeCache.TryGetValue(name, out System.Type found))
            {
                return found;
            }
            List<System.Type> matches = new List<System.Type>();
            foreach (Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                System.Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (System.Type t in types)
                {
                    if (t != null && typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name))
                    {
                        matches.Add(t);
                    }
                }
            }
            if (matches.Count != 1)
            {
                Debug.LogError(matches.Count == 0 ? "No component type '" + name + "'." : "Component type name '" + name + "' is ambiguous: use its full name.");
                return null;
            }
            TypeCache[name] = matches[0];
            return matches[0];
        }

        private sealed class PrefabLoader : JsonConverter
        {
            private readonly string _path;
            private readonly string _key;
            private readonly List<(Component, JObject)> _fields = new List<(Component, JObject)>();
            private GameObject _root;
            private JsonSerializer _serializer;

            internal PrefabLoader(string path, string key)
            {
                _path = path;
                _key = key;
            }

            internal GameObject Load(JObject json)
            {
                _root = Build(json, null);
                Cache[_key] = _root;
                _serializer = JsonSerializer.Create(new JsonSerializerSettings
                {
                    ContractResolver = new UnityContractResolver(true),
                    Converters = { new StructArrayConverter(), this },
                });
                foreach ((Component c, JObject fields) in _fields)
                {
                    foreach (KeyValuePair<string, JToken> pair in fields)
                    {
                        SetMember(c, pair.Key, pair.Value);
                    }
                }
                return _root;
            }

            private GameObject Build(JObject json, Transform parent)
            {
                GameObject go = new GameObject((string)json["name"] ?? "GameObject", null);
                go.SetActiveSilently((bool?)json["active"] ?? true);
                go.tag = (string)json["tag"] ?? "Untagged";
                go.layer = (int?)json["layer"] ?? 0;
                List<Component> claimed = new List<Component>();
                foreach (JObject spec in (JArray)json["components"] ?? new JArray())
                {
                    System.Type type = FindComponentType((string)spec["type"]);
                    if (type == null)
                    {
                        Debug.LogError("Prefab '" + _path + "': component '" + spec["type"] + "' skipped.");
                        continue;
                    }
                    Component c = System.Array.Find(go.Components.ToArray(), x => type.IsInstanceOfType(x) && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(c);
                    if (spec["fields"] is JObject fields)
                    {
                        _fields.Add((c, fields));
                    }
                }
                if (parent != null)
                {
                    go.transform.AttachTo(parent);
                }
                Transform t = go.transform;
                t.localPosition = json["position"]?.ToObject<Vector3>(JsonSerializer.Create(JsonUtility.Settings)) ?? Vector3.zero;
                t.localRotation = Quaternion.Euler(json["rotation"]?.ToObject<Vector3>(JsonSerializer.Create(JsonUtility.Settings)) ?? Vector3.zero);
                t.localScale = json["scale"]?.ToObject<Vector3>(JsonSerializer.Create(JsonUtility.Settings)) ?? Vector3.one;
                foreach (JObject child in (JArray)json["children"] ?? new JArray())
                {
                    Build(child, t);
                }
                return go;
            }

            private void SetMember(Component c, string name, JToken value)
            {
                for (System.Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    FieldInfo f = t.GetField(name, flags);
                    if (f != null)
                    {
                        f.SetValue(c, value.ToObject(f.FieldType, _serializer));
                        return;
                    }
                    PropertyInfo p = t.GetProperty(name, flags);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(c, value.ToObject(p.PropertyType, _serializer));
                        return;
                    }
                }
                Debug.LogError("Prefab '" + _path + "': " + c.GetType().Name + " has no field '" + name + "'.");
            }

            public override bool CanWrite => false;

            public override bool CanConvert(System.Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                string reference = (string)JToken.Load(reader);
                if (reference == null)
                {
                    return null;
                }
                GameObject go;
                if (reference.StartsWith("res:"))
                {
                    if (!typeof(Component).IsAssignableFrom(objectType) && objectType != typeof(GameObject))
                    {
                        return Resources.Load(reference.Substring(4), objectType);
                    }
                    go = Resources.Load<GameObject>(reference.Substring(4));
                }
                else
                {
                    go = reference == "" ? _root : _root.transform.Find(reference)?.gameObject;
                }
                if (go == null)
                {
                    Debug.LogError("Prefab '" + _path + "': no object '" + reference + "'.");
                    return null;
                }
                return objectType.IsInstanceOfType(go) ? go : go.GetComponent(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
