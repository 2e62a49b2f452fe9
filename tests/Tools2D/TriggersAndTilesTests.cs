/*
 * Checks 2D trigger relays, the path trigger, the tag teleporter, the tint switcher and
 * RandomTile. Physics contacts are not run: the tests call OnTriggerEnter2D and OnTriggerExit2D
 * through SendMessage. A SourceRecorder on the same object records the source each trigger passes.
 * Every object goes to _objects, and Dispose destroys them and runs one frame.
 */
using System;
using System.Collections.Generic;
using Tools;
using Tools2D;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Tools2D
{
	public class TriggersAndTilesTests : IDisposable
	{
		private readonly List<GameObject> _objects = new List<GameObject>();

		/// <summary>What a scene's triggerable would do with the source it gets: here, remember it.</summary>
		private sealed class SourceRecorder : MonoBehaviour, ITriggerable
		{
			/// <summary>
			/// Sources in the order the triggers pass them; a null entry means no source was
			/// passed.
			/// </summary>
			public readonly List<GameObject> Sources = new List<GameObject>();

			public void Trigger(GameObject source) => Sources.Add(source);

			/// <summary>
			/// Always reports an effect.
			/// </summary>
			public bool HasNoEffect() => false;
		}

		/// <summary>
		/// Every object, active or not, is tracked for Dispose.
		/// </summary>
		private GameObject NewObject(string name, bool active = true)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>
		/// The tag must exist in the project's tag list; "Untagged" always does.
		/// </summary>
		private Collider2D NewCollider(string name, string tag = "Untagged")
		{
			var gameObject = NewObject(name);
			gameObject.tag = tag;
			return gameObject.AddComponent<BoxCollider2D>();
		}

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void EnterRelayPassesTheEnteringObject()
		{
			var zone = NewObject("Zone");
			var recorder = zone.AddComponent<SourceRecorder>();
			zone.AddComponent<TriggerOnEnter2D>();
			var player = NewCollider("Player");

			// Calls OnTriggerEnter2D, with the collider, on each component of zone that has the
			// method.
			zone.SendMessage("OnTriggerEnter2D", player);

			Assert.Equal(new[] { player.gameObject }, recorder.Sources);
		}

		[Fact]
		public void ExitRelayPassesTheLeavingObjectOrItself()
		{
			var zone = NewObject("Zone");
			var recorder = zone.AddComponent<SourceRecorder>();
			zone.AddComponent<TriggerOnExit2D>();
			var selfZone = NewObject("SelfZone", active: false);
			var selfRecorder = selfZone.AddComponent<SourceRecorder>();
			// With _sourceIsCollision false, the relay passes its own object instead of the
			// collider's. The field is set while the object is inactive.
			SerializedFields.Set(selfZone.AddComponent<TriggerOnExit2D>(), "_sourceIsCollision", false);
			selfZone.SetActive(true);
			var player = NewCollider("Player");

			zone.SendMessage("OnTriggerExit2D", player);
			selfZone.SendMessage("OnTriggerExit2D", player);

			Assert.Equal(new[] { player.gameObject }, recorder.Sources);
			Assert.Equal(new[] { selfZone }, selfRecorder.Sources);
		}

		[Fact]
		public void DisabledRelayDoesNotFire()
		{
			var zone = NewObject("Zone");
			var recorder = zone.AddComponent<SourceRecorder>();
			// Only the relay component is disabled; the object stays active and still gets the
			// message.
			zone.AddComponent<TriggerOnEnter2D>().enabled = false;

			zone.SendMessage("OnTriggerEnter2D", NewCollider("Player"));

			Assert.Empty(recorder.Sources);
		}

		private (GameObject follower, SourceRecorder recorder) PathScene()
		{
			var follower = NewObject("Follower");
			// Checkpoints lie at x 0, 3 and 6 on y = 0, and _maxPathDeviation is 4. The follower
			// starts at x −10, away from them.
			var path = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				path[i] = NewObject("Checkpoint" + i).transform;
				path[i].position = new Vector3(i * 3f, 0f, 0f);
			}
			follower.transform.position = new Vector3(-10f, 0f, 0f);
			var pathObject = NewObject("Path", active: false);
			var recorder = pathObject.AddComponent<SourceRecorder>();
			// The type is found by name in TriggerOnEnter2D's assembly.
			var trigger = pathObject.AddComponent(typeof(TriggerOnEnter2D).Assembly.GetType("Tools2D.TriggerOn2DPathFollowed"));
			SerializedFields.Set(trigger, "_pathFollowerObject", follower);
			SerializedFields.Set(trigger, "_path", path);
			SerializedFields.Set(trigger, "_maxPathDeviation", 4f);
			pathObject.SetActive(true);
			return (follower, recorder);
		}

		[Fact]
		public void PathFollowedInOrderFiresOnce()
		{
			var (follower, recorder) = PathScene();
			PlayerLoop.RunFrames(2);

			// Steps of 1.5 along y = 0.5 stay within 4 of the path and pass the checkpoints in
			// order. The trigger fires once, with a null source.
			foreach (var x in new[] { 0f, 1.5f, 3f, 4.5f, 6f })
			{
				follower.transform.position = new Vector3(x, 0.5f, 0f);
				PlayerLoop.RunFrames(1);
			}

			Assert.Equal(new GameObject[] { null }, recorder.Sources);
		}

		[Fact]
		public void StrayingFromThePathStartsItOver()
		{
			var (follower, recorder) = PathScene();
			// Reaches checkpoints 0 and 1 in order.
			follower.transform.position = Vector3.zero;
			PlayerLoop.RunFrames(1);
			follower.transform.position = new Vector3(3f, 0f, 0f);
			PlayerLoop.RunFrames(1);
			// Far from the last checkpoint: the path starts over.
			follower.transform.position = new Vector3(3f, 20f, 0f);
			PlayerLoop.RunFrames(1);
			// After the restart, reaching only the last checkpoint fires nothing.
			follower.transform.position = new Vector3(6f, 0f, 0f);
			PlayerLoop.RunFrames(2);

			Assert.Empty(recorder.Sources);
		}

		[Fact]
		public void TeleporterMovesAndHidesTheTaggedObjectForAWhile()
		{
			var destination = NewObject("Destination");
			destination.transform.position = new Vector3(12f, 3f, 0f);
			var gate = NewObject("Gate", active: false);
			var teleporter = gate.AddComponent<ObjectTeleporterByTag>();
			SerializedFields.Set(teleporter, "_destination", destination.transform);
			SerializedFields.Set(teleporter, "_tag", "Player");
			SerializedFields.Set(teleporter, "_teleportationDurationMin", 0.5f);
			SerializedFields.Set(teleporter, "_teleportationDurationMax", 1f);
			gate.SetActive(true);
			var npc = NewCollider("Npc", "NPC");
			var player = NewCollider("Player", "Player");

			// The NPC's tag is not _tag, so it stays at the origin and active. The Player is moved
			// to the destination and hidden.
			gate.SendMessage("OnTriggerEnter2D", npc);
			gate.SendMessage("OnTriggerEnter2D", player);

			Assert.Equal(Vector3.zero, npc.transform.position);
			Assert.True(npc.gameObject.activeSelf);
			Assert.Equal(new Vector3(12f, 3f, 0f), player.transform.position);
			Assert.False(player.gameObject.activeSelf);
			// The player is hidden for between 0.5 and 1 s. It is still hidden after 10 frames
			// (0.33 s) and shown again after 35 frames (1.17 s).
			PlayerLoop.RunFrames(10);
			Assert.False(player.gameObject.activeSelf);
			PlayerLoop.RunFrames(25);
			Assert.True(player.gameObject.activeSelf);
		}

		[Fact]
		public void TintHoldsWhileAnyColliderOverlaps()
		{
			var tile = NewObject("Tile", active: false);
			var renderer = tile.AddComponent<SpriteRenderer>();
			renderer.color = Color.white;
			var switcher = tile.AddComponent<ColorSwitcherOnTriggerEnterAndExit>();
			SerializedFields.Set(switcher, "_triggerStayColor", Color.red);
			tile.SetActive(true);
			var a = NewCollider("A");
			var b = NewCollider("B");

			// While either collider overlaps, the tile stays red; only the last exit brings back
			// white.
			tile.SendMessage("OnTriggerEnter2D", a);
			tile.SendMessage("OnTriggerEnter2D", b);
			Assert.Equal(Color.red, renderer.color);
			tile.SendMessage("OnTriggerExit2D", a);
			Assert.Equal(Color.red, renderer.color);
			tile.SendMessage("OnTriggerExit2D", b);
			Assert.Equal(Color.white, renderer.color);
		}

		private static Sprite NewSprite() => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);

		[Fact]
		public void RandomTileGivesEachCellTheSameWeightedSprite()
		{
			var grass = NewSprite();
			var flower = NewSprite();
			var never = NewSprite();
			var tile = ScriptableObject.CreateInstance<RandomTile>();
			// The zero weight must never be picked, while 3 and 1 share the choices.
			tile.sprites = new[]
			{
				new RandomTile.SpriteWithProbability { sprite = grass, weight = 3 },
				new RandomTile.SpriteWithProbability { sprite = never, weight = 0 },
				new RandomTile.SpriteWithProbability { sprite = flower, weight = 1 },
			};
			var map = new ITilemap();
			var seen = new HashSet<Sprite>();
			int grassCount = 0;

			for (int x = 0; x < 20; x++)
			{
				for (int y = 0; y < 20; y++)
				{
					// Two calls for the same cell must give the same sprite.
					var first = new TileData();
					var again = new TileData();
					tile.GetTileData(new Vector3Int(x, y, 0), map, ref first);
					tile.GetTileData(new Vector3Int(x, y, 0), map, ref again);
					Assert.Same(first.sprite, again.sprite);
					seen.Add(first.sprite);
					if (first.sprite == grass)
						grassCount++;
				}
			}

			// Of 400 cells, weights 3 to 1 expect 300 grass, and the range allows 50 either way.
			Assert.Contains(grass, seen);
			Assert.Contains(flower, seen);
			Assert.DoesNotContain(never, seen);
			// Weights 3 to 1: about three cells in four are grass.
			Assert.InRange(grassCount, 250, 350);
		}

		[Fact]
		public void RandomTileWithoutSpritesKeepsItsOwnSprite()
		{
			var own = NewSprite();
			var tile = ScriptableObject.CreateInstance<RandomTile>();
			// With no sprites list set, the data keeps the tile's own sprite.
			tile.sprite = own;
			var data = new TileData();

			tile.GetTileData(new Vector3Int(4, 2, 0), new ITilemap(), ref data);

			Assert.Same(own, data.sprite);
		}
	}
}
