// Stand-in for the engine's serialization as Instantiate uses it: copies a GameObject tree and the
// serialized fields of its components (public or [SerializeField], of serializable types), pointing
// references inside the tree at the copies; other fields keep their initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCopier
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static GameObject CopyTree(GameObject source, Transform parent, bool worldPositionStays)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CreateTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from)
					CopyFields(from, pair.Value, map);
			if (parent != null)
				copy.transform.SetParent(parent, worldPositionStays);
			if (source.activeSelf)
			{
				copy.SetActiveSilently(true);
				if (copy.activeInHierarchy)
					Behaviours.OnHierarchyActiveChanged(copy, true);
			}
			return copy;
		}

		private static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActiveSilently(false);
			map[source] = copy;
			foreach (var component in source.Components)
			{
				Component created;
				if (component is Transform t)
				{
					created = t.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(t.GetType());
					var ct = (Transform)created;
					ct.localPosition = t.localPosition;
					ct.localRotation = t.localRotation;
					ct.localScale = t.localScale;
				}
				else
				{
					created = (Component)Activator.CreateInstance(component.GetType());
					created.Attach(copy);
					copy.Components.Add(created);
				}
				if (component is Behaviour b)
					((Behaviour)created).SetEnabledSilently(b.enabled);
				map[component] = created;
			}
			foreach (var child in source.transform.Children)
			{
				var childCopy = CreateTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
				childCopy.SetActiveSilently(child.gameObject.activeSelf);
			}
			return copy;
		}

		public static ScriptableObject CopyAsset(ScriptableObject source)
		{
			var copy = (ScriptableObject)Activator.CreateInstance(source.GetType());
			CopyFields(source, copy, new Dictionary<Object, Object>());
			copy.name = source.name + "(Clone)";
			ScriptableObject.Live.Add(copy);
			Messages.Send(copy, "Awake");
			Messages.Send(copy, "OnEnable");
			return copy;
		}

		/// <summary>
		/// As the engine's serializer does for a new component or asset: a serialized field of a serializable class,
		/// an array or a list is never null.
		/// </summary>
		public static void FillSerializedDefaults(object target)
		{
			for (var type = target.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
				foreach (var field in type.GetFields(Flags))
					if (field.GetValue(target) == null && IsSerialized(field) && !field.IsDefined(typeof(SerializeReference)))
					{
						var fieldType = field.FieldType;
						if (fieldType.IsArray)
							field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
						else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
							field.SetValue(target, Activator.CreateInstance(fieldType));
						else if (fieldType.IsClass && fieldType.IsSerializable && !fieldType.IsAbstract && fieldType != typeof(string)
							&& !typeof(Object).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
							field.SetValue(target, Activator.CreateInstance(fieldType));
					}
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
				foreach (var field in type.GetFields(Flags))
					if (IsSerialized(field))
						field.SetValue(to, Copy(field.GetValue(from), map));
		}

		private static bool IsEngineBase(Type type)
			=> type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
				|| type == typeof(MonoBehaviour) || type == typeof(ScriptableObject) || type == typeof(Transform);

		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized || field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)))
				return false;
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)) && !field.IsDefined(typeof(SerializeReference)))
				return false;
			return IsSerializableType(field.FieldType);
		}

		private static bool IsSerializableType(Type type)
		{
			if (type.IsArray)
				return IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(type.GetGenericArguments()[0]);
			// Interface and abstract field types count as serialized here; Unity serializes them
			// only under SerializeReference, apart from types derived from UnityEngine.Object.
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| type.IsValueType || type.IsSerializable || type.IsInterface || type.IsAbstract;
		}

		private static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				// A null copies as null here, even in a serialized field of a serializable class,
				// array or list, which Unity's serializer gives back in the clone as a new empty
				// instance.
				case null:
					return null;
				case Object obj:
					return map.TryGetValue(obj, out var mapped) ? mapped : obj;
				case string _:
					return value;
				case Array array:
				{
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (var i = 0; i < array.Length; i++)
						copy.SetValue(Copy(array.GetValue(i), map), i);
					return copy;
				}
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
				{
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list)
						copy.Add(Copy(item, map));
					return copy;
				}
			}
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || !type.IsSerializable || type.IsValueType && type.Namespace == "UnityEngine")
				return value;
			var clone = type.IsValueType ? value : type.GetConstructor(Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
