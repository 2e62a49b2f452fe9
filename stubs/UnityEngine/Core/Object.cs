// Stand-in for UnityEngine.Object: Unity's null rule (a destroyed object equals null), Destroy at the end
// of the frame, Instantiate copying a GameObject tree, DontDestroyOnLoad and the Find functions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each object's id from a static counter is its hash, and IsDestroyed drives the null rule
	/// that ==, Equals and the bool conversion share. Destroy only queues; DestroyNow does the
	/// work. Instantiating a component copies its whole GameObject and returns the copy at the same
	/// index.
	/// </summary>
	public class Object
	{
		private static int _nextId;
		private readonly int _id = ++_nextId;
		private string _name;

		internal bool IsDestroyed { get; set; }

		public string name
		{
			get => _name ?? string.Empty;
			set => _name = value;
		}

		public override string ToString() => $"{name} ({GetType().FullName})";
		public override int GetHashCode() => _id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

		private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			var aNull = IsNull(a);
			var bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float delay)
		{
			if (IsNull(obj))
				return;
			if (delay > 0f)
				Behaviours.DestroyAt(obj, Time.time + delay);
			else
				Behaviours.DestroyAtEndOfFrame(obj);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

		/// <summary>
		/// Unlike Unity, which refuses to destroy an asset unless allowDestroyingAssets is true,
		/// this ignores the flag.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsNull(obj))
				obj.DestroyNow();
		}

		internal virtual void DestroyNow() => IsDestroyed = true;

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.KeptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
			=> (T)Instantiate((Object)original, parent, instantiateInWorldSpace);

		public static Object Instantiate(Object original) => Instantiate(original, null, false);

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject asset)
				return ObjectCopier.CopyAsset(asset);
			var sourceGo = original as GameObject ?? ((Component)original).gameObject;
			var copyGo = ObjectCopier.CopyTree(sourceGo, parent, instantiateInWorldSpace);
			if (original is GameObject)
				return copyGo;
			var index = Array.IndexOf(sourceGo.GetComponents<Component>(), original);
			return copyGo.GetComponents<Component>()[index];
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

		public static T FindObjectOfType<T>(bool includeInactive) where T : Object
			=> FindObjectsOfType<T>(includeInactive).FirstOrDefault();

		public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();

		public static Object FindFirstObjectByType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
			=> FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

		public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
		{
			var found = new List<Object>();
			foreach (var go in GameObject.All.ToArray())
			{
				if (IsNull(go) || go.IsAsset || !includeInactive && !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go.Components.Where(c => !IsNull(c) && type.IsInstanceOfType(c)));
			}
			found.AddRange(ScriptableObject.Live.Where(s => !IsNull(s) && type.IsInstanceOfType(s)));
			return found.ToArray();
		}
	}
}
