// Stand-in for UnityEngine.ScriptableObject: CreateInstance runs Awake then OnEnable; Destroy runs
// OnDisable then OnDestroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> Live = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			// An abstract type throws here; Unity logs an error and returns null.
			var asset = (ScriptableObject)Activator.CreateInstance(type);
			ObjectCopier.FillSerializedDefaults(asset);
			Live.Add(asset);
			Messages.Send(asset, "Awake");
			Messages.Send(asset, "OnEnable");
			return asset;
		}

		internal override void DestroyNow()
		{
			if (IsDestroyed)
				return;
			Messages.Send(this, "OnDisable");
			Messages.Send(this, "OnDestroy");
			IsDestroyed = true;
			Live.Remove(this);
		}
	}
}
