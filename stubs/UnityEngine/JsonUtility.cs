// Stand-in for Unity's UnityEngine.JsonUtility and ISerializationCallbackReceiver (engine stand-in), on Newtonsoft.Json.
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    // Unity's rules: public non-readonly and [SerializeField] fields of [Serializable] types, MonoBehaviours
    // and ScriptableObjects; no properties, no dictionaries; UnityEvent and Object reference fields left alone.
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(false),
            Converters = { new StructArrayConverter() },
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            // A null field of a nested serializable class is written as null here, where Unity
            // writes an object holding that class's default field values.
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            // A top-level JSON array or primitive is read here for an array or primitive T, where
            // Unity accepts only a JSON object; nor is a MonoBehaviour or ScriptableObject T
            // rejected, as Unity does with an exception.
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        // Keeps the object, its nested objects and their listeners; arrays and lists are replaced.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }
    }

    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        // For prefab files: also GameObject / component reference fields (read by the prefab loader's converter).
        private readonly bool _objectRefs;

        internal UnityContractResolver(bool objectRefs)
        {
            _objectRefs = objectRefs;
        }

        private static bool IsObjectLike(System.Type t)
        {
            return typeof(Object).IsAssignableFrom(t) || Engine.IsPlainSerializable(t) && !typeof(UnityEventBase).IsAssignableFrom(t)
                || t.IsValueType && !t.IsPrimitive && !t.IsEnum && (t.Namespace ?? "").StartsWith("UnityEngine");
        }

        private bool IsFieldType(System.Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementType(t.GetGenericArguments()[0]);
            }
            return IsElementType(t);
        }

        private bool IsElementType(System.Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                // With _objectRefs false, as in JsonUtility.Settings, such fields are left out of
                // the output, where Unity's ToJson writes each as an object holding an instanceID.
                return _objectRefs;
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsObjectLike(t);
        }

        protected override JsonContract CreateContract(System.Type objectType)
        {
            JsonContract contract = IsObjectLike(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
            {
                contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return contract;
        }

        protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            List<System.Type> chain = new List<System.Type>();
            for (System.Type t = type; t != null && t != typeof(object) && t != typeof(System.ValueType) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<JsonProperty> result = new List<JsonProperty>();
            foreach (System.Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Engine.IsSerialized(f) || !IsFieldType(f.FieldType))
                    {
                        continue;
                    }
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    if (f.FieldType == typeof(string))
                    {
                        p.ValueProvider = new EmptyStringProvider(p.ValueProvider);
                    }
                    if (f.FieldType.IsArray || f.FieldType.IsGenericType)
                    {
                        p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    }
                    result.Add(p);
                }
            }
            return result;
        }
    }

    // Unity writes a null string as "".
    internal sealed class EmptyStringProvider : IValueProvider
    {
        private readonly IValueProvider _inner;

        internal EmptyStringProvider(IValueProvider inner)
        {
            _inner = inner;
        }

        public object GetValue(object target)
        {
            return _inner.GetValue(target) ?? "";
        }

        public void SetValue(object target, object value)
        {
            _inner.SetValue(target, value);
        }
    }

    // Unity structs (Vector2, Vector3, Quaternion, Color, ...) also read from an array of their float fields in order.
    internal sealed class StructArrayConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(System.Type objectType)
        {
            return objectType.IsValueType && !objectType.IsPrimitive && !objectType.IsEnum && (objectType.Namespace ?? "").StartsWith("UnityEngine");
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            object value = System.Activator.CreateInstance(objectType);
            if (token is JArray array)
            {
                int i = 0;
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.FieldType == typeof(float) && i < array.Count)
                    {
                        f.SetValue(value, array[i++].ToObject<float>());
                    }
                }
                return value;
            }
            if (token is JObject obj)
            {
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (obj.TryGetValue(f.Name, out JToken v))
                    {
                        f.SetValue(value, v.ToObject(f.FieldType, serializer));
                    }
                }
            }
            return value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new System.NotSupportedException();
        }
    }
}
