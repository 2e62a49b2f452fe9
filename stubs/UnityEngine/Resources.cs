// Stand-in for UnityEngine.Resources: Load looks keys up in an in-memory registry that the start and the
// tests fill with Register, as the project's Resources folders would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> Registry = new Dictionary<string, Object>();

		/// <summary>Puts an asset (a prefab GameObject, a ScriptableObject, a TextAsset...) at a Resources path.</summary>
		public static void Register(string path, Object asset) => Registry[path] = asset;

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			if (!Registry.TryGetValue(path, out var asset) || !asset)
				return null;
			if (type.IsInstanceOfType(asset))
				return asset;
			return typeof(Component).IsAssignableFrom(type) && asset is GameObject go ? go.GetComponent(type) : null;
		}
	}
}
