// Stand-in for the Unity engine: JsonUtility through Newtonsoft.Json, with the engine serializer's field rules
// (public or [SerializeField] fields, no properties; nested [Serializable] objects, lists and arrays never null).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract contract = base.CreateObjectContract(type);
                contract.DefaultCreator = () => Serialization.New(type);
                contract.DefaultCreatorNonPublic = false;
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type type) =>
                Serialization.Fields(type).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.PropertyName = member.Name;
                p.ValueProvider = new Provider((FieldInfo)member, p.ValueProvider);
                return p;
            }
        }

        // Writes what the engine would: "" for a null string, empty lists and objects for null ones.
        sealed class Provider : IValueProvider
        {
            readonly FieldInfo field;
            readonly IValueProvider inner;
            public Provider(FieldInfo field, IValueProvider inner) { this.field = field; this.inner = inner; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target)
            {
                object v = inner.GetValue(target);
                if (v != null) return v;
                Type t = field.FieldType;
                if (t == typeof(string)) return "";
                if (typeof(Object).IsAssignableFrom(t) || !Serialization.IsSerializableType(t, true)) return null;
                return t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Complete(Serialization.New(t), 0);
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MaxDepth = 64,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// Newtonsoft.Json writes a top-level array, list or primitive as itself here, where
        /// Unity's JsonUtility supports only plain objects at the top level.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return default;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            // A JSON array or bare value is accepted here for a matching type, where Unity throws
            // an ArgumentException because the JSON must represent an object type.
            object result = JsonConvert.DeserializeObject(json, type, settings);
            return Complete(result ?? Serialization.New(type), 0);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            Complete(objectToOverwrite, 0);
        }

        // Nested [Serializable] objects, lists and arrays are created empty where the JSON left them out.
        static object Complete(object obj, int depth)
        {
            if (obj == null || depth > 10 || obj is Object || obj is string || obj.GetType().IsPrimitive) return obj;
            if (obj is IList list)
            {
                foreach (object item in list) Complete(item, depth + 1);
                return obj;
            }
            Serialization.FillEmpty(obj);
            foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
                if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    Complete(f.GetValue(obj), depth + 1);
            return obj;
        }
    }
}
