/*
 * Builds a small Unity level for the camera tests and plays the physics' trigger messages itself,
 * so the follower can be driven frame by frame. The constructor makes four walls, then a bounds
 * holder and the camera, both inactive until their fields and components are set. It ends with one
 * Step so the box is sized before a test reads it. Every object goes through NewObject into one
 * list, which Dispose destroys.
 */
using System;
using System.Collections.Generic;
using Tools2D.CameraTools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.Tools2DCameraTools
{
	/// <summary>
	/// A level closed by four wall colliders held by a CameraBoundsHolder, and the camera with its
	/// trigger box, its resizer and its follower. Step() runs a frame and then plays the physics'
	/// part: the camera box gets OnTriggerEnter2D/Exit2D for the walls it starts or stops touching.
	/// </summary>
	internal sealed class CameraScene : IDisposable
	{
		private readonly List<GameObject> _objects = new List<GameObject>();
		/// <summary>
		/// Walls whose contact with the camera box has already been reported; Step compares against
		/// it so each enter and exit is sent once.
		/// </summary>
		private readonly HashSet<Collider2D> _touching = new HashSet<Collider2D>();
		private readonly BoxCollider2D[] _walls;

		public readonly CameraBoundsHolder Bounds;
		public readonly Camera Camera;
		public readonly BoxCollider2D CameraBox;
		public readonly CameraTargetFollowerWithinConstraintArea Follower;
		public readonly GameObject Target;

		/// <summary>Walls on the level's edges: from (minX, minY) to (maxX, maxY).</summary>
		public CameraScene(float minX, float minY, float maxX, float maxY, float? aspect = 1.6f)
		{
			float width = maxX - minX;
			float height = maxY - minY;
			float centerX = (minX + maxX) / 2f;
			float centerY = (minY + maxY) / 2f;
			// Each wall is 1 thick and sits just outside the level, so its inner face is the level
			// edge: the left wall spans minX − 1 to minX.
			var left = Wall("Left", new Vector2(minX - 0.5f, centerY), new Vector2(1f, height));
			var right = Wall("Right", new Vector2(maxX + 0.5f, centerY), new Vector2(1f, height));
			// The top and bottom walls span only the level's width, not the corners.
			var top = Wall("Top", new Vector2(centerX, maxY + 0.5f), new Vector2(width, 1f));
			var bottom = Wall("Bottom", new Vector2(centerX, minY - 0.5f), new Vector2(width, 1f));
			_walls = new[] { left, right, top, bottom };

			// Inactive so the four wall fields are set before the holder's Awake runs.
			var boundsObject = NewObject("Bounds", active: false);
			Bounds = boundsObject.AddComponent<CameraBoundsHolder>();
			SerializedFields.Set(Bounds, "_left", left);
			SerializedFields.Set(Bounds, "_right", right);
			SerializedFields.Set(Bounds, "_top", top);
			SerializedFields.Set(Bounds, "_bottom", bottom);
			boundsObject.SetActive(true);

			var cameraObject = NewObject("Main Camera", active: false);
			cameraObject.transform.position = new Vector3(centerX, centerY, -10f);
			Camera = cameraObject.AddComponent<Camera>();
			// Orthographic size is half the view height: 10 high, and 16 wide at the default
			// aspect 1.6.
			Camera.orthographicSize = 5f;
			// A null aspect leaves the camera on the screen's aspect, which the window test
			// changes.
			if (aspect.HasValue)
				Camera.aspect = aspect.Value;
			CameraBox = cameraObject.AddComponent<BoxCollider2D>();
			CameraBox.isTrigger = true;
			// Kinematic, so gravity does not move the camera.
			cameraObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			cameraObject.AddComponent<CameraColliderResizer>();
			Follower = cameraObject.AddComponent<CameraTargetFollowerWithinConstraintArea>();
			cameraObject.SetActive(true);

			Target = NewObject("Player");
			// One frame lets the resizer size the box and reports any walls the camera touches
			// from the start.
			Step();
		}

		private BoxCollider2D Wall(string name, Vector2 position, Vector2 size)
		{
			var wall = NewObject(name).AddComponent<BoxCollider2D>();
			wall.transform.position = position;
			wall.size = size;
			return wall;
		}

		public GameObject NewObject(string name, bool active = true)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>
		/// Drops z, since tests compare only x and y.
		/// </summary>
		public Vector2 CameraPosition => Camera.transform.position;

		public void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				// The frame runs before the contact check, so the follower sees a new contact from
				// the next frame on.
				PlayerLoop.RunFrames(1);
				foreach (var wall in _walls)
				{
					bool touching = CameraBox.IsTouching(wall);
					// HashSet.Add is true only for a wall not yet recorded, so OnTriggerEnter2D
					// goes once per contact; Remove likewise sends OnTriggerExit2D only for walls
					// that were touching.
					if (touching && _touching.Add(wall))
						Camera.gameObject.SendMessage("OnTriggerEnter2D", wall);
					else if (!touching && _touching.Remove(wall))
						Camera.gameObject.SendMessage("OnTriggerExit2D", wall);
				}
			}
		}

		public void MoveTarget(float x, float y, int frames = 1)
		{
			Target.transform.position = new Vector3(x, y, 0f);
			// Moves the target, then runs frames, so a test reads the camera after the follower
			// has reacted.
			Step(frames);
		}

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			// Object.Destroy takes effect at the end of a frame, so one frame runs to finish the
			// removal.
			PlayerLoop.RunFrames(1);
		}
	}
}
