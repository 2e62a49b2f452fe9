// Stand-in for UnityEngine.JsonUtility, on Newtonsoft.Json with Unity's serialization rules: only
// fields are written (public or [SerializeField]; not [NonSerialized], static or readonly), base class
// fields first, of the types Unity serializes (primitives, enums, strings, engine value types, the
// project's [Serializable] classes and structs, arrays and lists of them); no dictionaries, .NET types
// such as DateTime, properties or object references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldsResolver(),
			Formatting = Formatting.None
		};

		/// <summary>
		/// Newtonsoft's indented output uses two spaces per level, while Unity's pretty print uses
		/// four, so pretty text can differ from Unity's even where the values match.
		/// </summary>
		private static readonly JsonSerializerSettings PrettySettings = new JsonSerializerSettings
		{
			ContractResolver = Settings.ContractResolver,
			Formatting = Formatting.Indented
		};

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null || IsPlain(obj.GetType()))
				return obj == null ? string.Empty : "{}";
			return JsonConvert.SerializeObject(obj, prettyPrint ? PrettySettings : Settings);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default;
			if (IsPlain(typeof(T)))
				throw new ArgumentException("JSON must represent an object type.");
			try
			{
				// When no field name matches a key exactly, Newtonsoft falls back to a
				// case-insensitive match, while Unity's JsonUtility fills a field only when the
				// key matches its name exactly.
				return JsonConvert.DeserializeObject<T>(json, Settings);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}

		private static bool IsPlain(Type type) => type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray;

		private sealed class UnityFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var chain = new List<Type>();
				for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
					chain.Insert(0, t);
				return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(IsSerialized).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}

			private static bool IsSerialized(FieldInfo field)
				=> !field.IsInitOnly && !field.IsNotSerialized && !field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))
					&& (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializableType(field.FieldType);

			private static bool IsSerializableType(Type type)
			{
				if (type.IsArray)
					return type.GetArrayRank() == 1 && IsElementType(type.GetElementType());
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					return IsElementType(type.GetGenericArguments()[0]);
				return IsElementType(type);
			}

			private static bool IsElementType(Type type)
				=> type.IsPrimitive || type.IsEnum || type == typeof(string)
					|| type.IsValueType && type.Namespace == "UnityEngine"
					|| type.IsSerializable && !(type.Namespace ?? string.Empty).StartsWith("System") && !type.IsGenericTypeDefinition && !typeof(Object).IsAssignableFrom(type)
						&& !typeof(System.Collections.IDictionary).IsAssignableFrom(type) && !type.IsArray && !IsList(type);

			private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}
	}
}
