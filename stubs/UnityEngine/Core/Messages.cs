// Stand-in for the engine's message dispatch: messages (Awake, Start, Update, OnTriggerEnter2D, ...) are
// found by reflection, private ones and those of base classes included, as Unity finds them. An
// exception in a message is logged and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string, int), MethodInfo> Cache = new Dictionary<(Type, string, int), MethodInfo>();

		public static MethodInfo Find(Type type, string name, int argumentCount = -1)
		{
			var key = (type, name, argumentCount);
			if (Cache.TryGetValue(key, out var method))
				return method;
			for (var t = type; t != null && t != typeof(Object) && method == null; t = t.BaseType)
				foreach (var m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && (argumentCount < 0 || m.GetParameters().Length == argumentCount))
					{
						method = m;
						break;
					}
			return Cache[key] = method;
		}

		public static void Send(object target, string name, params object[] args)
		{
			var method = Find(target.GetType(), name, args.Length);
			if (method == null)
				return;
			try
			{
				var result = method.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour behaviour)
					behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target as Object);
			}
		}
	}
}
