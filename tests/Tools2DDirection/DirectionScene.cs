using System;
using System.Collections.Generic;
using Tools2D.Direction;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.Tools2DDirection
{
	/// <summary>
	/// A walker as a scene holds it: the object with its DirectionDataContainer, and children built
	/// inactive so their serialized fields are set before Awake, as a scene loads them.
	/// </summary>
	internal sealed class DirectionScene : IDisposable
	{
		private readonly List<GameObject> _objects = new List<GameObject>();

		public readonly GameObject Walker;
		public readonly DirectionDataContainer Direction;

		public DirectionScene(Direction2D initDirection = Direction2D.Down)
		{
			Walker = NewObject("Walker", active: false);
			Direction = Walker.AddComponent<DirectionDataContainer>();
			UnityEngine.SerializedFields.Set(Direction, "_initDirection", initDirection);
			Walker.SetActive(true);
		}

		public GameObject NewObject(string name, bool active = true)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>An inactive child of the walker: add its components, set their fields, then activate it.</summary>
		public GameObject NewChild(string name)
		{
			var child = new GameObject(name);
			child.SetActive(false);
			child.transform.SetParent(Walker.transform, false);
			return child;
		}

		public static Type GameType(string name) => typeof(DirectionDataContainer).Assembly.GetType(name);

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
		}
	}
}
