/*
 * Checks ground detection and step sounds on a walker's feet. NewGround registers a clip and wraps
 * it in a GameSound and a GroundData. NewSurface puts that data on a tagged trigger. NewFeet
 * builds the feet child with a collider, GroundDetector, AudioSource and StepSoundHandler. Tests
 * send trigger messages to the feet, switch moving on and off through the container and count the
 * sounds played over frames.
 */
using Tests.Tools2DDirection;
using Tools;
using Tools2D.Direction;
using Tools2D.Ground;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Tests.Tools2DGround
{
	public class StepSoundTests
	{
		private static GroundData NewGround(string key, float volume)
		{
			// Registers a 0.1 s clip under the key so the sound's asset reference can find it.
			Addressables.Register(key, AudioClip.Create(key, 4410, 1, 44100, false));
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			// This volume is expected to reach the AudioSource when steps play.
			SerializedFields.Set(sound, "_volume", volume);
			var ground = ScriptableObject.CreateInstance<GroundData>();
			SerializedFields.Set(ground, "_sound", sound);
			return ground;
		}

		private static Collider2D NewSurface(DirectionScene scene, GroundData ground, string tag = "Ground")
		{
			var surface = scene.NewObject("Surface", active: false);
			surface.tag = tag;
			SerializedFields.Set(surface.AddComponent<GroundDataContainer>(), "_data", ground);
			var collider = surface.AddComponent<BoxCollider2D>();
			// A trigger surface, as the feet collider meets it.
			collider.isTrigger = true;
			surface.SetActive(true);
			return collider;
		}

		private static (GameObject feet, GroundDetector detector, AudioSource source) NewFeet(DirectionScene scene)
		{
			var feet = scene.NewChild("Feet");
			feet.AddComponent<BoxCollider2D>();
			var detector = feet.AddComponent<GroundDetector>();
			var source = feet.AddComponent<AudioSource>();
			feet.AddComponent<StepSoundHandler>();
			feet.SetActive(true);
			// One frame runs so the handler has started before the test sends messages.
			PlayerLoop.RunFrames(1);
			return (feet, detector, source);
		}

		[Fact]
		public void DetectorKnowsTheLastSurfaceStillTouched()
		{
			using var scene = new DirectionScene();
			var grass = NewGround("grass032a", 1f);
			var wood = NewGround("wood032a", 1f);
			var (feet, detector, _) = NewFeet(scene);
			var grassCollider = NewSurface(scene, grass);
			var woodCollider = NewSurface(scene, wood);
			Assert.Null(detector.CurrentGround.Value);

			feet.SendMessage("OnTriggerEnter2D", grassCollider);
			feet.SendMessage("OnTriggerEnter2D", woodCollider);
			// Of two surfaces touched, the last one entered is current.
			Assert.Same(wood, detector.CurrentGround.Value);

			feet.SendMessage("OnTriggerExit2D", woodCollider);
			// Leaving wood falls back to grass, which is still touched; leaving grass too leaves
			// no ground.
			Assert.Same(grass, detector.CurrentGround.Value);
			feet.SendMessage("OnTriggerExit2D", grassCollider);
			Assert.Null(detector.CurrentGround.Value);
		}

		[Fact]
		public void SurfacesWithoutTheGroundTagOrDataAreIgnored()
		{
			using var scene = new DirectionScene();
			var (feet, detector, _) = NewFeet(scene);
			var wall = NewSurface(scene, NewGround("wall032", 1f), tag: "Wall");
			var bare = scene.NewObject("Bare");
			bare.tag = "Ground";

			// The wall has ground data but the Wall tag, and the bare object has the tag but no
			// GroundDataContainer; neither is taken.
			feet.SendMessage("OnTriggerEnter2D", wall);
			feet.SendMessage("OnTriggerEnter2D", bare.AddComponent<BoxCollider2D>());

			Assert.Null(detector.CurrentGround.Value);
		}

		[Fact]
		public void WalkingOnGroundPlaysStepsAtTheRepeatRate()
		{
			using var scene = new DirectionScene();
			var grass = NewGround("grass032b", 0.6f);
			var (feet, _, source) = NewFeet(scene);
			feet.SendMessage("OnTriggerEnter2D", NewSurface(scene, grass));
			PlayerLoop.RunFrames(10);
			// On ground but standing still: no steps.
			Assert.Empty(source.OneShots);

			scene.Direction.SetIsMoving(true);
			// One step at once, then one each 0.4 s: three in one second.
			PlayerLoop.RunFrames(30);
			Assert.Equal(3, source.OneShots.Count);
			// The source's volume is the ground sound's 0.6.
			Assert.Equal(0.6f, source.volume);

			scene.Direction.SetIsMoving(false);
			PlayerLoop.RunFrames(30);
			// Stopping ends the steps, so the count stays at 3.
			Assert.Equal(3, source.OneShots.Count);
		}

		[Fact]
		public void LeavingTheGroundStopsTheSteps()
		{
			using var scene = new DirectionScene();
			var grass = NewGround("grass032c", 1f);
			var (feet, _, source) = NewFeet(scene);
			var surface = NewSurface(scene, grass);
			scene.Direction.SetIsMoving(true);
			PlayerLoop.RunFrames(10);
			// Moving with no ground under the feet plays nothing.
			Assert.Empty(source.OneShots);

			feet.SendMessage("OnTriggerEnter2D", surface);
			PlayerLoop.RunFrames(5);
			// Entering ground while moving plays the first step at once, within five frames.
			Assert.Single(source.OneShots);
			feet.SendMessage("OnTriggerExit2D", surface);
			PlayerLoop.RunFrames(30);
			// No step follows once the feet leave the surface.
			Assert.Single(source.OneShots);
		}

		[Fact]
		public void GroundWithoutSoundStepsAtFullVolume()
		{
			var ground = ScriptableObject.CreateInstance<GroundData>();
			Assert.Null(ground.StepSound);
			// A ground with no sound gives a null step sound and a volume of 1.
			Assert.Equal(1f, ground.StepVolume);
		}
	}
}
