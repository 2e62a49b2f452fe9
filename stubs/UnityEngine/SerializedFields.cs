// Stand-in helper for what a scene or an asset file holds: sets a component's or an asset's serialized
// field by name, as the inspector would, private fields of base classes included.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class SerializedFields
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static T Set<T>(T target, string fieldName, object value)
		{
			var field = Find(target.GetType(), fieldName);
			field.SetValue(target, Convert(value, field.FieldType));
			return target;
		}

		public static object Get(object target, string fieldName) => Find(target.GetType(), fieldName).GetValue(target);

		/// <summary>
		/// Any instance field of that name is found, public or private, with or without
		/// [SerializeField], unlike Unity's serializer, which skips fields that are neither public
		/// nor marked [SerializeField].
		/// </summary>
		private static FieldInfo Find(Type type, string fieldName)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var field = t.GetField(fieldName, Flags);
				if (field != null)
					return field;
			}
			throw new MissingFieldException(type.FullName, fieldName);
		}

		private static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type.IsArray && value is IEnumerable items)
			{
				var list = items.Cast<object>().ToArray();
				var array = Array.CreateInstance(type.GetElementType(), list.Length);
				for (var i = 0; i < list.Length; i++)
					array.SetValue(Convert(list[i], type.GetElementType()), i);
				return array;
			}
			if (type.IsGenericType && value is IEnumerable elements && !(value is string))
			{
				var list = (IList)Activator.CreateInstance(type);
				var elementType = type.GetGenericArguments()[0];
				foreach (var item in elements)
					list.Add(Convert(item, elementType));
				return list;
			}
			if (type.IsEnum)
				return Enum.ToObject(type, value);
			return System.Convert.ChangeType(value, type);
		}
	}
}
