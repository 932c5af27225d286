// Stand-in for the Unity engine: JsonUtility, real JSON with Newtonsoft.Json under Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            Formatting = Formatting.None,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            // Lists and nested objects are read into new instances, never merged into the old ones.
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, obj.GetType(), Settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            try
            {
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, nameof(json), e);
            }
        }

        // Unity's rules: fields only (base class fields first), public ones and non-public ones marked
        // [SerializeField]; not static, readonly, const or [NonSerialized]; and only of a type Unity
        // serializes. Properties are never serialized.
        private sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    chain.Insert(0, t);

                var members = new List<MemberInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerializedField(field)) members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                property.ValueProvider = new EmptyForNullValueProvider(property.ValueProvider, ((FieldInfo)member).FieldType);
                return property;
            }

            private static bool IsSerializedField(FieldInfo field)
            {
                if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (field.Name.EndsWith(">k__BackingField", StringComparison.Ordinal)) return false;
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) return false;
                return IsSerializableType(field.FieldType, true);
            }

            private static bool IsSerializableType(Type type, bool allowCollection)
            {
                if (type.IsEnum || type.IsPrimitive || type == typeof(string)) return type != typeof(IntPtr) && type != typeof(UIntPtr);
                if (type.IsArray)
                    return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
                // Engine object references are kept by Unity as instance ids, which mean nothing outside the engine.
                if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return false;
                if (type.IsValueType && type.Namespace == "UnityEngine") return true;
                if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type)) return false;
                if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
                return type.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        // Unity never writes null for a string or a list: it writes an empty one.
        private sealed class EmptyForNullValueProvider : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type fieldType;

            public EmptyForNullValueProvider(IValueProvider inner, Type fieldType)
            {
                this.inner = inner;
                this.fieldType = fieldType;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null) return value;
                if (fieldType == typeof(string)) return "";
                if (fieldType.IsArray) return Array.CreateInstance(fieldType.GetElementType(), 0);
                if (typeof(IList).IsAssignableFrom(fieldType)) return Activator.CreateInstance(fieldType);
                return null;
            }
        }
    }
}
