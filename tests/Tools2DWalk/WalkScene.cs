using System;
using System.Collections.Generic;
using Tools2D.Direction;
using Tools2D.Walk;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.Tools2DWalk
{
	/// <summary>
	/// Walkers as the scene holds them (body, facing, collider, WalkManager at 3 units a second: a
	/// 1/30 s step of 0.1) and objects around them; trigger messages are sent as the physics engine
	/// would.
	/// </summary>
	internal sealed class WalkScene : IDisposable
	{
		public const float Speed = 3f;

		private readonly List<GameObject> _objects = new List<GameObject>();

		public GameObject New(string name, Vector2 position, bool active = true)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			gameObject.transform.position = position;
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>A walker built inactive: add more components, then activate it.</summary>
		public WalkManager Walker(string name, Vector2 position, Direction2D facing = Direction2D.Down)
		{
			var gameObject = New(name, position, active: false);
			gameObject.AddComponent<Rigidbody2D>();
			UnityEngine.SerializedFields.Set(gameObject.AddComponent<DirectionDataContainer>(), "_initDirection", facing);
			gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			var walker = gameObject.AddComponent<WalkManager>();
			UnityEngine.SerializedFields.Set(walker, "_defaultSpeed", Speed);
			return walker;
		}

		public BoxCollider2D Wall(string name, Vector2 position, Vector2 size)
		{
			var collider = New(name, position).AddComponent<BoxCollider2D>();
			collider.size = size;
			return collider;
		}

		/// <summary>
		/// What other tests may leave in the shared engine state: a camera tagged MainCamera or an event system
		/// with a pointer over its UI would take the taps of a world scene.
		/// </summary>
		public static void ClearLeftoverInput()
		{
			foreach (var camera in Object.FindObjectsOfType<Camera>(true))
				camera.tag = "Untagged";
			foreach (var eventSystem in Object.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>(true))
				Object.DestroyImmediate(eventSystem);
		}

		public static Type GameType(string name) => typeof(WalkManager).Assembly.GetType(name, true);

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
		}
	}
}
