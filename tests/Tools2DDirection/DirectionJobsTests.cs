/*
 * Tests the components that react to a walker's DirectionDataContainer. These are the container's
 * facing and moving state, a sprite's flip and turn, a shown object, particles, a bump sound, a
 * trigger zone that sets the facing, a delayed teleporter, spawn points that move the player, and
 * a random speed setter. Each test adds components to an inactive child or object, sets their
 * serialized fields, then activates it so Awake sees them. Changes sent through the container are
 * read back at once, or after frames where a delay or a sound is involved.
 */
using System.Collections.Generic;
using Tools;
using Tools2D;
using Tools2D.Direction;
using UnityEngine;
using UniRx;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Tests.Tools2DDirection
{
	public class DirectionJobsTests
	{
		[Fact]
		public void ContainerStartsWithItsInitialFacingAndFollowsMovement()
		{
			using var scene = new DirectionScene(Direction2D.Left);
			var seen = new List<Direction2D>();
			// Subscribing is expected to deliver the current facing first, which is why Left opens
			// the list.
			scene.Direction.DirectionProperty.Subscribe(seen.Add);

			// |y| 0.8 beats |x| 0.3, so the facing becomes Down.
			scene.Direction.SetDirection(new Vector2(0.3f, -0.8f));
			scene.Direction.SetIsMoving(true);

			// SetIsMoving adds no entry; only the two facings reach the subscriber.
			Assert.Equal(new[] { Direction2D.Left, Direction2D.Down }, seen);
			Assert.Equal(Direction2D.Down, scene.Direction.CurrentDirection);
			Assert.True(scene.Direction.IsMoving.Value);
		}

		[Fact]
		public void SpriteFlipsAndTurnsWithTheFacing()
		{
			using var scene = new DirectionScene(Direction2D.Right);
			var child = scene.NewChild("Sprite");
			var renderer = child.AddComponent<SpriteRenderer>();
			child.AddComponent<SpriteFliperAccordingToDirection>();
			child.SetActive(true);
			// Facing Right, the sprite is not flipped.
			Assert.False(renderer.flipX);

			scene.Direction.SetDirection(Direction2D.Left);
			// The change applies during SetDirection, with no frame run.
			Assert.True(renderer.flipX);
			Assert.Equal(0f, child.transform.localRotation.eulerAngles.z, 3);

			scene.Direction.SetDirection(Direction2D.Up);
			Assert.False(renderer.flipX);
			// Up is shown by turning the child 90° about z, unflipped.
			Assert.Equal(90f, child.transform.localRotation.eulerAngles.z, 3);
		}

		[Fact]
		public void ContentIsShownOnlyWhileFacingItsDirection()
		{
			using var scene = new DirectionScene(Direction2D.Down);
			var content = scene.NewObject("Arrow");
			var child = scene.NewChild("Activator");
			var activator = child.AddComponent<DirectionalObjectActivator>();
			// _direction is the facing that shows the content; _content is a separate object, not
			// the child.
			SerializedFields.Set(activator, "_direction", Direction2D.Up);
			SerializedFields.Set(activator, "_content", content);
			child.SetActive(true);
			// Activated while the walker faces Down, the activator hides the content at once.
			Assert.False(content.activeSelf);

			scene.Direction.SetDirection(Direction2D.Up);
			Assert.True(content.activeSelf);
		}

		[Fact]
		public void ParticlesPlayOnlyWhileMoving()
		{
			using var scene = new DirectionScene();
			var child = scene.NewChild("Dust");
			var particles = child.AddComponent<ParticleSystem>();
			// Playing first shows that the component stops the particles while the walker is not
			// moving.
			particles.Play();
			child.AddComponent<ParticleStarterIfMoving>();
			child.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.False(particles.isPlaying);

			scene.Direction.SetIsMoving(true);
			// Moving switches the particles on and off during the call itself.
			Assert.True(particles.isPlaying);
			scene.Direction.SetIsMoving(false);
			Assert.False(particles.isPlaying);
		}

		[Fact]
		public void BumpAheadWhileMovingPlaysTheSound()
		{
			using var scene = new DirectionScene(Direction2D.Right);
			// The sound is expected on the walker's AudioSource, not on the child that gets the
			// collision.
			var source = scene.Walker.AddComponent<AudioSource>();
			var sound = NewSound("bump030");
			var child = scene.NewChild("Body");
			child.AddComponent<BoxCollider2D>();
			var bump = child.AddComponent<SoundOnDirectionerCollision>();
			SerializedFields.Set(bump, "_collisionSound", sound);
			child.SetActive(true);
			// This wall's collider is the one each Collision2D message carries.
			var wall = scene.NewObject("Wall").AddComponent<BoxCollider2D>();

			// Standing still: no sound.
			child.SendMessage("OnCollisionEnter2D", new Collision2D(wall, new ContactPoint2D(new Vector2(0.5f, 0f))));
			PlayerLoop.RunFrames(1);
			Assert.Empty(source.OneShots);

			scene.Direction.SetIsMoving(true);
			// A wall behind the walker: no sound.
			child.SendMessage("OnCollisionEnter2D", new Collision2D(wall, new ContactPoint2D(new Vector2(-0.5f, 0f))));
			PlayerLoop.RunFrames(1);
			Assert.Empty(source.OneShots);

			// Contact at (0.5, 0.1) is ahead along x for a walker facing Right, and the small y
			// does not matter, so exactly one sound plays.
			child.SendMessage("OnCollisionEnter2D", new Collision2D(wall, new ContactPoint2D(new Vector2(0.5f, 0.1f))));
			PlayerLoop.RunFrames(1);
			Assert.Single(source.OneShots);
		}

		[Fact]
		public void SwitcherSetsTheFacingWhenItsTriggerFires()
		{
			using var scene = new DirectionScene(Direction2D.Down);
			var zone = scene.NewObject("Zone", active: false);
			// GameType looks the switcher's type up by name in the container's assembly; the zone
			// stays inactive until its fields are set.
			var switcher = zone.AddComponent(DirectionScene.GameType("Tools2D.Direction.DirectionSwitcher"));
			SerializedFields.Set(switcher, "_directionData", scene.Direction);
			SerializedFields.Set(switcher, "_newDirection", Direction2D.Left);
			zone.AddComponent<TriggerOnEnter2D>();
			zone.SetActive(true);

			// The walker's collider entering the zone's trigger should set the facing to the
			// switcher's Left.
			zone.SendMessage("OnTriggerEnter2D", scene.Walker.AddComponent<BoxCollider2D>());

			Assert.Equal(Direction2D.Left, scene.Direction.CurrentDirection);
		}

		[Fact]
		public void TeleporterMovesItsWalkerAfterTheDelayAndTurnsIt()
		{
			using var scene = new DirectionScene(Direction2D.Down);
			var destination = scene.NewObject("Destination");
			destination.transform.position = new Vector3(10f, 4f, 0f);
			var child = scene.NewChild("Teleporter");
			var teleporter = child.AddComponent<DirectionalObjectTeleporter>();
			SerializedFields.Set(teleporter, "_newPosition", destination.transform);
			SerializedFields.Set(teleporter, "_newDirection", Direction2D.Up);
			SerializedFields.Set(teleporter, "_triggerDelaySec", 0.5f);
			child.SetActive(true);

			// Another object is not this teleporter's to move.
			var other = scene.NewObject("Other");
			Assert.False(teleporter.CanBeTeleported(other));
			teleporter.Teleport(other);
			// Only the walker's teleport goes ahead, and it waits for the 0.5 s delay: five frames
			// fall short of it.
			teleporter.Teleport(scene.Walker);
			PlayerLoop.RunFrames(5);
			Assert.Equal(Vector3.zero, scene.Walker.transform.position);

			PlayerLoop.RunFrames(15);
			// Twenty frames in all pass the delay: the walker stands on the destination and faces
			// Up.
			Assert.Equal(new Vector3(10f, 4f, 0f), scene.Walker.transform.position);
			Assert.Equal(Direction2D.Up, scene.Direction.CurrentDirection);
		}

		[Fact]
		public void CancelledTeleportDoesNotHappen()
		{
			using var scene = new DirectionScene();
			var destination = scene.NewObject("Destination");
			destination.transform.position = new Vector3(3f, 3f, 0f);
			var child = scene.NewChild("Teleporter");
			var teleporter = child.AddComponent<DirectionalObjectTeleporter>();
			SerializedFields.Set(teleporter, "_newPosition", destination.transform);
			SerializedFields.Set(teleporter, "_triggerDelaySec", 0.2f);
			child.SetActive(true);

			// Cancel right after Trigger is expected to stop the move, so 20 frames later, well
			// past the 0.2 s delay, the walker is still at the origin.
			teleporter.Trigger(null);
			teleporter.Cancel();
			PlayerLoop.RunFrames(20);

			Assert.Equal(Vector3.zero, scene.Walker.transform.position);
		}

		[Fact]
		public void SpawnPointMovesThePlayerWhenItsValueIsAskedFor()
		{
			using var scene = new DirectionScene(Direction2D.Down);
			scene.Walker.tag = "Player";
			var variable = ScriptableObject.CreateInstance<SpawnPointVariable>();
			// Value 2 matches the first of the two points below; the other has 3.
			variable.Set(2);
			var point = NewSpawnPoint(scene, variable, 2, new Vector3(7f, -2f, 0f), Direction2D.Left);
			var otherPoint = NewSpawnPoint(scene, variable, 3, new Vector3(1f, 1f, 0f), Direction2D.Up);

			// A frame lets the points start; the one matching 2 moves the player and turns it
			// Left.
			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(7f, -2f, 0f), scene.Walker.transform.position);
			Assert.Equal(Direction2D.Left, scene.Direction.CurrentDirection);
			// The matching point consumes the value, leaving the variable undefined.
			Assert.False(variable.IsDefined());

			// Asked again on demand, the other point moves the player too.
			otherPoint.Teleport();
			// Teleport acts on call, whatever the variable holds.
			Assert.Equal(new Vector3(1f, 1f, 0f), scene.Walker.transform.position);
			Assert.Equal(Direction2D.Up, scene.Direction.CurrentDirection);
		}

		[Fact]
		public void SpawnPointWithAnotherValueLeavesThePlayer()
		{
			using var scene = new DirectionScene();
			scene.Walker.tag = "Player";
			var variable = ScriptableObject.CreateInstance<SpawnPointVariable>();
			// The variable is never set, so the point with value 2 leaves the player at the
			// origin.
			NewSpawnPoint(scene, variable, 2, new Vector3(7f, -2f, 0f), Direction2D.Left);

			PlayerLoop.RunFrames(1);

			Assert.Equal(Vector3.zero, scene.Walker.transform.position);
		}

		[Fact]
		public void MovingPropGetsARandomSpeedAlongItsDirection()
		{
			using var scene = new DirectionScene();
			var prop = scene.NewObject("Cloud", active: false);
			var body = prop.AddComponent<Rigidbody2D>();
			var setter = prop.AddComponent<RandomSpeedSetter>();
			SerializedFields.Set(setter, "_direction", Direction2D.Left);
			prop.SetActive(true);

			Assert.Equal(0f, body.linearVelocity.y);
			// The speed is random, so only the range 3 to 6 along Left is checked; y is 0 because
			// Left has no y part.
			Assert.InRange(body.linearVelocity.x, -6f, -3f);
		}

		internal static TagedObjectSpawnPoint NewSpawnPoint(DirectionScene scene, SpawnPointVariable variable, int value, Vector3 position, Direction2D direction, bool initial = false)
		{
			var asset = ScriptableObject.CreateInstance<SpawnPoint>();
			// The point's value and its initial flag are stored on a SpawnPoint asset that the
			// component refers to.
			SerializedFields.Set(asset, "_spawnPoint", value);
			SerializedFields.Set(asset, "_isInitial", initial);
			var gameObject = scene.NewObject("SpawnPoint" + value, active: false);
			gameObject.transform.position = position;
			var point = gameObject.AddComponent<TagedObjectSpawnPoint>();
			SerializedFields.Set(point, "_spawnPoint", asset);
			SerializedFields.Set(point, "_direction", direction);
			// All points in a test share one variable, the value their own is compared with.
			SerializedFields.Set(point, "_spawnPointIndex", variable);
			gameObject.SetActive(true);
			return point;
		}

		private static GameSound NewSound(string key)
		{
			// A mono clip of 4410 samples at 44100 Hz, 0.1 s long, is registered under its key so
			// the GameSound's asset reference can find it.
			Addressables.Register(key, AudioClip.Create(key, 4410, 1, 44100, false));
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return sound;
		}
	}
}
