/*
 * Builds a working Ninja Kana scene out of ScriptableObject assets and plain GameObjects, drives
 * it through its events, clock, frames and physics messages, and checks the kunai list, shurikens,
 * score, combo and game state. Each test makes its own GameScene. Its constructor wires every
 * component's serialized fields while the root is inactive, starts the game and runs frames, so
 * every test begins in the started state. Tests that need more pieces (kana generator, ninja,
 * limit, keyboard) add them themselves, and each test ends with Destroy so nothing carries into
 * the next test. Answers sent through the shared NinjaKanaEvents.Instance reach the components of
 * the scene that is alive.
 */
using System.Linq;
using InputSystemTools.VirtualKeyboards;
using Minigames;
using NinjaKana;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.NinjaKana
{
	/// <summary>
	/// The Ninja Kana game as its scene holds it: kunai carrying kana come from their pool into the
	/// shared kunai list; a typed answer throws a shuriken at the nearest kunai whose romaji matches
	/// (a wrong one at a decoy); a hit destroys the kunai and scores; a kunai reaching the limit
	/// ends the game; the bomb clears every kunai. Physics messages are sent as the engine would.
	/// </summary>
	public class NinjaKanaGameTests
	{
		/// <summary>
		/// Holds one scene's assets and objects. Field initializers run in declaration order, so
		/// the assets exist before the constructor writes their fields and wires them into
		/// components.
		/// </summary>
		private sealed class GameScene
		{
			public readonly MinigameEvents Events = ScriptableObject.CreateInstance<MinigameEvents>();
			public readonly KunaiCollectionReactiveDataHolder Kunai = ScriptableObject.CreateInstance<KunaiCollectionReactiveDataHolder>();
			public readonly NinjaKanaConfig Config = ScriptableObject.CreateInstance<NinjaKanaConfig>();
			public readonly NinjaKanaPool Pool = ScriptableObject.CreateInstance<NinjaKanaPool>();
			public readonly GameScoreVariable Score = ScriptableObject.CreateInstance<GameScoreVariable>();
			public readonly GameComboVariable Combo = ScriptableObject.CreateInstance<GameComboVariable>();
			public readonly ZenModeReactiveVariable Zen = ScriptableObject.CreateInstance<ZenModeReactiveVariable>();
			public readonly GameObject Root = new GameObject("NinjaKana");
			public readonly GameObject KunaiContainer;
			public readonly GameObject ShurikenContainer;
			public readonly GameObject Decoy;
			public readonly KanaKunaiGenerator KunaiGenerator;

			public GameScene()
			{
				// A hit's score is the base times the pool size, 10 × 3 = 30 for the three kana
				// set below. Two successes in a row raise the combo, whose maximum is set to 5.
				SerializedFields.Set(Config, "_baseKanaScore", 10f);
				SerializedFields.Set(Config, "_consecutiveAnswerForComboIncrease", 2);
				SerializedFields.Set(Combo, "_maxValue", 5);
				Pool.Set(new[] { "か", "し", "つ" }, 3);

				// The prefabs are tagged and wired before any generator clones them, so every
				// instance carries the same events. The shuriken is given the same Kana tag that
				// the kunai prefab carries.
				var kunaiPrefab = Prefabs.Create("Kunai");
				kunaiPrefab.tag = "Kana";
				kunaiPrefab.AddComponent<global::Japanese.KanaDataContainer>();
				var kunai = kunaiPrefab.AddComponent<KunaiHandler>();
				SerializedFields.Set(kunai, "_events", Events);
				var shurikenPrefab = Prefabs.Create("Shuriken");
				var shuriken = shurikenPrefab.AddComponent<ShurikenTargetDestroyer>();
				SerializedFields.Set(shuriken, "_config", Config);
				SerializedFields.Set(shuriken, "_kunaiTag", "Kana");
				SerializedFields.Set(shuriken, "_events", Events);

				// The root stays inactive while components are added and their fields set, so
				// Awake and OnEnable run only on activation, once every reference is in place.
				Root.SetActive(false);
				KunaiContainer = Child(Root, "Kunai");
				// Kunai the generator clones go into KunaiContainer and appear in the shared Kunai
				// list, which the thrower, the bomb and the input checker read.
				KunaiGenerator = Add<KanaKunaiGenerator>(Child(Root, "KunaiGenerator"), ("_prefab", kunai), ("_container", KunaiContainer), ("_currentKanaList", Kunai), ("_events", Events));
				ShurikenContainer = Child(Root, "Shuriken");
				var ninja = Child(Root, "Ninja");
				Add<NinjaShurikenGenerator>(ninja, ("_prefab", shuriken), ("_container", ShurikenContainer), ("_events", Events));
				Decoy = Child(Root, "Decoy");
				// The thrower aims at the nearest untargeted kunai in the list whose romaji
				// matches, or at the decoy when the answer is wrong.
				Add<NinjaShurikenThrower>(Child(ninja, "Hand"), ("_currentKana", Kunai), ("_randomTargets", new[] { Decoy }));
				Add<NinjaKanaScoreComputer>(Child(Root, "Score"), ("_score", Score), ("_config", Config), ("_kanaPool", Pool), ("_events", Events), ("_combo", Combo), ("_zenMode", Zen));
				Add<NinjaKanaComboHandler>(Child(Root, "Combo"), ("_combo", Combo), ("_events", Events), ("_config", Config));
				// Activation runs Awake and OnEnable. One frame lets Start run before StartGame,
				// and two more frames follow the start.
				Root.SetActive(true);
				PlayerLoop.RunFrames(1);
				Events.StartGame();
				PlayerLoop.RunFrames(2);
			}

			/// <summary>
			/// Parents the object without keeping its world position, so a new child sits at its
			/// parent's origin.
			/// </summary>
			private static GameObject Child(GameObject parent, string name)
			{
				var child = new GameObject(name);
				child.transform.SetParent(parent.transform, false);
				return child;
			}

			/// <summary>
			/// Adds the component and writes each named serialized field. The values are seen by
			/// Awake and OnEnable only if the object is still inactive when this runs.
			/// </summary>
			private static T Add<T>(GameObject go, params (string Field, object Value)[] fields) where T : Component
			{
				var component = go.AddComponent<T>();
				foreach (var (field, value) in fields)
					SerializedFields.Set(component, field, value);
				return component;
			}

			/// The kana generator under the kunai pool, with the game's clock; enabled last, as its scene would.
			public KanaGenerator AddGenerator(GameClock clock)
			{
				// Parented under the kunai generator and kept inactive until its config, clock,
				// pool and zen mode are set, so its OnEnable sees every reference.
				var go = Child(KunaiGenerator.gameObject, "KanaGenerator");
				go.SetActive(false);
				var generator = Add<KanaGenerator>(go, ("_config", Config), ("_clock", clock), ("_possibleKana", Pool), ("_zenMode", Zen));
				go.SetActive(true);
				return generator;
			}

			/// A ninja spawner at the origin, its ninja (hidden, walking as the game's prefab does) shown by the spawner.
			public Transform AddNinja(GameClock clock, int index)
			{
				var spawner = Child(Root, "NinjaSpawner");
				var ninja = Child(spawner, "Ninja");
				// Kept hidden so the walk handler is configured before it wakes; the test checks
				// that the spawner is what shows it.
				ninja.SetActive(false);
				// Internal to the game; with it come the WalkManager, Rigidbody2D and direction it requires.
				var walk = ninja.AddComponent(typeof(NinjaSpawner).Assembly.GetType("NinjaKana.NinjaWalkHandler"));
				foreach (var (field, value) in new (string, object)[] { ("_config", Config), ("_clock", clock), ("_events", Events) })
					SerializedFields.Set(walk, field, value);
				Add<NinjaSpawner>(spawner, ("_events", Events), ("_index", index), ("_ninjaObject", ninja), ("_clock", clock), ("_config", Config));
				// One frame lets the spawner's Start run before the ninja is returned.
				PlayerLoop.RunFrames(1);
				return ninja.transform;
			}

			/// <summary>
			/// Places a kunai at (x, 0, 0) through the generator, so it enters the Kunai list as a
			/// generated one would.
			/// </summary>
			public KunaiHandler Spawn(string kana, float x) => KunaiGenerator.InstantiateKana(kana, new Vector3(x, 0f, 0f), 0);

			public ShurikenTargetDestroyer[] Shurikens => ShurikenContainer.GetComponentsInChildren<ShurikenTargetDestroyer>();

			/// The shuriken reaches what it was thrown at.
			public static void Hit(ShurikenTargetDestroyer shuriken, GameObject target)
			{
				// OnTriggerEnter2D receives a Collider2D, so the target is given one before the
				// message is sent.
				target.AddComponent<BoxCollider2D>();
				shuriken.gameObject.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
			}

			public void Destroy()
			{
				// Object.Destroy takes effect at the end of the frame, so a frame is run to remove
				// the root and everything under it before the next test.
				Object.Destroy(Root);
				PlayerLoop.RunFrames(1);
			}
		}

		[Fact]
		public void KunaiComeFromThePoolOnTheClocksSchedule()
		{
			var scene = new GameScene();
			var clock = ScriptableObject.CreateInstance<GameClock>();
			scene.AddGenerator(clock);

			// The first kunai comes at 1000 ms: none at 900, one at 900 + 100.
			clock.IncrementInMs(900);
			Assert.Equal(0, scene.Kunai.Count);
			clock.IncrementInMs(100);
			var first = Assert.Single(scene.Kunai.Value);
			Assert.Contains(first.Kana, new[] { "か", "し", "つ" });
			Assert.NotNull(first.Romanji);

			// Then one every 3.7 s (the config's delay).
			clock.IncrementInMs(3600);
			// The next is due at 1000 + 3700 = 4700 ms: still one at 4600, two at 4700.
			Assert.Equal(1, scene.Kunai.Count);
			clock.IncrementInMs(100);
			Assert.Equal(2, scene.Kunai.Count);
			scene.Destroy();
		}

		[Fact]
		public void InZenModeTheNextKunaiComesOnlyOnceTheLastIsDestroyed()
		{
			var scene = new GameScene();
			scene.Zen.SetValue(true);
			scene.AddGenerator(ScriptableObject.CreateInstance<GameClock>());
			// The clock passed in is never advanced, so in zen mode the kunai come from frames
			// alone.
			Assert.Equal(0, scene.Kunai.Count);

			// One second (the config's zen delay) at 30 frames a second.
			PlayerLoop.RunFrames(32);
			var first = Assert.Single(scene.Kunai.Value);
			// Three more seconds of frames bring no second kunai while the first is alive.
			PlayerLoop.RunFrames(90);
			Assert.Equal(1, scene.Kunai.Count);

			// Destroying it removes it from the list at once; the next one comes about one zen
			// delay later.
			first.DestroySelf();
			Assert.Equal(0, scene.Kunai.Count);
			PlayerLoop.RunFrames(32);
			Assert.Equal(1, scene.Kunai.Count);
			scene.Destroy();
		}

		[Fact]
		public void KunaiSpawnedLaterFlyFasterAndStopOnPauseAndGameOver()
		{
			var scene = new GameScene();
			var go = new GameObject("Kunai");
			go.SetActive(false);
			go.AddComponent<global::Japanese.KanaDataContainer>();
			var kunai = go.AddComponent<KunaiHandler>();
			var body = go.AddComponent<Rigidbody2D>();
			var speed = go.AddComponent<KunaiSpeedHandler>();
			SerializedFields.Set(speed, "_config", scene.Config);
			SerializedFields.Set(speed, "_events", scene.Events);
			go.SetActive(true);
			// Before Init, the kunai moves left at the config's base speed of 0.6.
			Assert.Equal(-0.6f, body.linearVelocity.x, 4);

			// Spawned 10 s into the game: 0.6 + 10 × 0.01 to the left.
			kunai.Init("か", scene.KunaiGenerator, 10000);
			Assert.Equal(-0.7f, body.linearVelocity.x, 4);
			// Pause zeroes the velocity and resume restores the same speed set by the spawn time.
			// Game over zeroes it with no resume.
			scene.Events.PauseGame();
			Assert.Equal(Vector2.zero, body.linearVelocity);
			scene.Events.ResumeGame();
			Assert.Equal(-0.7f, body.linearVelocity.x, 4);
			scene.Events.GameOver();
			Assert.Equal(Vector2.zero, body.linearVelocity);

			Object.Destroy(go);
			scene.Destroy();
		}

		[Fact]
		public void ASpawnedNinjaWalksLeftOnTheClockStopsOnPauseAndNotAfterGameOver()
		{
			var scene = new GameScene();
			var clock = ScriptableObject.CreateInstance<GameClock>();
			var ninja = scene.AddNinja(clock, 0);
			Assert.True(ninja.gameObject.activeSelf);

			// Every ninja starts at 100 s + 15 s (the config's second spawn time and walk delay).
			clock.IncrementInMs(114999);
			// At 1 ms short of 115 s the ninja has not moved, even after frames.
			PlayerLoop.RunFrames(10);
			Assert.Equal(0f, ninja.position.x);
			clock.IncrementInMs(1);
			PlayerLoop.RunFrames(2);
			var x = ninja.position.x;
			// Two frames move it only part of a step, so x is checked in a range, and y stays 0.
			Assert.InRange(x, -1.5f, -0.1f);
			Assert.Equal(0f, ninja.position.y);

			scene.Events.PauseGame();
			// While paused, frames leave x where it was.
			PlayerLoop.RunFrames(10);
			Assert.Equal(x, ninja.position.x);
			scene.Events.ResumeGame();
			PlayerLoop.RunFrames(10);
			// One step of 2 units (the config's step distance).
			Assert.Equal(-2f, ninja.position.x, 1);

			scene.Events.GameOver();
			// After game over, a further 15 s walk delay and frames bring no second step.
			clock.IncrementInMs(15000);
			PlayerLoop.RunFrames(10);
			Assert.Equal(-2f, ninja.position.x, 1);
			scene.Destroy();
		}

		[Fact]
		public void TheSecretFiresOnceWhenTheScoreReachesItsThreshold()
		{
			var scene = new GameScene();
			SerializedFields.Set(scene.Config, "_secretUnlockThreshold", 50L);
			var go = new GameObject("Secret");
			go.SetActive(false);
			var counter = go.AddComponent<Tests.TimeTools.TriggerCounter>();
			var secret = go.AddComponent<NinjaKanaSecretTrigger>();
			SerializedFields.Set(secret, "_config", scene.Config);
			SerializedFields.Set(secret, "_score", scene.Score);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			// Threshold 50: 40 stays below it, 60 crosses it once, and 80 does not fire again.
			scene.Score.Increment(40);
			Assert.Equal(0, counter.Count);
			scene.Score.Increment(20);
			Assert.Equal(1, counter.Count);
			scene.Score.Increment(20);
			Assert.Equal(1, counter.Count);

			Object.Destroy(go);
			scene.Destroy();
		}

		[Fact]
		public void TheZenOptionSetsTheMinigamesZenMode()
		{
			using var folder = new Tests.Tools.TempDataFolder();
			// The options singleton keeps its value between tests, so it is set here and put back
			// to false at the end.
			NinjaKanaOptions.Instance.ZenMode.Value = false;
			var zen = ScriptableObject.CreateInstance<ZenModeReactiveVariable>();
			var go = new GameObject("ZenSetter");
			go.SetActive(false);
			var setter = go.AddComponent(typeof(NinjaKanaOptions).Assembly.GetType("NinjaKana.NinjaKanaZenModeSetter"));
			SerializedFields.Set(setter, "_zenModeVariable", zen);
			go.SetActive(true);
			// One frame lets the setter copy the option at start; after that each option change is
			// followed at once.
			PlayerLoop.RunFrames(1);
			Assert.False(zen.Value);

			NinjaKanaOptions.Instance.ZenMode.Value = true;
			Assert.True(zen.Value);
			NinjaKanaOptions.Instance.ZenMode.Value = false;
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void AnAnswerThrowsAtTheNearestMatchingKunaiAndTheHitScores()
		{
			var scene = new GameScene();
			// Two matching し kunai at 5 and 2, plus a non-matching か at 1, nearest of all, which
			// the throw must skip.
			var far = scene.Spawn("し", 5f);
			var near = scene.Spawn("し", 2f);
			scene.Spawn("か", 1f);
			Assert.Equal(3, scene.Kunai.Count);

			// "si" is the other accepted spelling of し.
			NinjaKanaEvents.Instance.InputSucceded("si", "si");

			Assert.True(near.IsTargeted);
			Assert.False(far.IsTargeted);
			var shuriken = Assert.Single(scene.Shurikens);
			// The only shuriken was thrown at near. Its hit deactivates the kunai, removes it from
			// the list, uses up the shuriken and scores.
			GameScene.Hit(shuriken, near.gameObject);

			Assert.False(near.gameObject.activeSelf);
			Assert.Equal(2, scene.Kunai.Count);
			Assert.DoesNotContain(near, scene.Kunai.Value);
			Assert.Empty(scene.Shurikens);
			// Base 10 × 3 kana (the whole pool of 3) and no combo yet.
			Assert.Equal(30, scene.Score.Value);

			// With near gone, far is the only matching kunai left.
			NinjaKanaEvents.Instance.InputSucceded("shi", "shi");
			Assert.True(far.IsTargeted);
			scene.Destroy();
		}

		[Fact]
		public void AWrongAnswerThrowsAtADecoyAndScoresNothing()
		{
			var scene = new GameScene();
			var kunai = scene.Spawn("か", 2f);

			// A failed input throws at the thrower's random targets, which here hold only the
			// decoy.
			NinjaKanaEvents.Instance.InputFailed();
			var shuriken = Assert.Single(scene.Shurikens);
			Assert.False(kunai.IsTargeted);
			GameScene.Hit(shuriken, scene.Decoy);

			Assert.Empty(scene.Shurikens);
			Assert.True(kunai.gameObject.activeSelf);
			Assert.Equal(0, scene.Score.Value);
			scene.Destroy();
		}

		[Fact]
		public void AnAnswerWithNoMatchingKunaiThrowsNothing()
		{
			var scene = new GameScene();
			scene.Spawn("か", 2f);
			var targeted = scene.Spawn("つ", 3f);
			NinjaKanaEvents.Instance.InputSucceded("tsu", "tsu");

			// つ is already targeted, so the repeat and "su" find no untargeted match and throw
			// nothing more.
			NinjaKanaEvents.Instance.InputSucceded("tsu", "tsu");
			NinjaKanaEvents.Instance.InputSucceded("su", "su");

			Assert.Single(scene.Shurikens);
			Assert.True(targeted.IsTargeted);
			scene.Destroy();
		}

		[Fact]
		public void TheComboGrowsEveryTwoSuccessesMultipliesTheScoreAndAFailResetsIt()
		{
			var scene = new GameScene();
			// Each success scores 10 × 3 = 30, so three make 90. The combo reaches 1 on the second
			// success, so a success at combo 1 still scores 30.
			for (int i = 0; i < 3; i++)
				scene.Events.NotifySuccess();
			Assert.Equal(1, scene.Combo.Value);
			Assert.Equal(90, scene.Score.Value);

			// The fourth success raises the combo to 2, and a fail drops it straight to 0.
			scene.Events.NotifySuccess();
			Assert.Equal(2, scene.Combo.Value);
			scene.Events.NotifyFail();
			Assert.Equal(0, scene.Combo.Value);
			scene.Destroy();
		}

		[Fact]
		public void ZenModeScoresNothing()
		{
			var scene = new GameScene();
			// With zen mode on, a success leaves the score at 0.
			scene.Zen.SetValue(true);
			scene.Events.NotifySuccess();
			Assert.Equal(0, scene.Score.Value);
			scene.Destroy();
		}

		[Fact]
		public void AKunaiReachingTheLimitEndsTheGame()
		{
			var scene = new GameScene();
			var limit = new GameObject("Limit");
			var area = limit.AddComponent<NinjaKanaLimitArea>();
			SerializedFields.Set(area, "_kanaTag", "Kana");
			SerializedFields.Set(area, "_events", scene.Events);
			var other = new GameObject("Ninja").AddComponent<BoxCollider2D>();
			// A collider without the Kana tag leaves the game started.
			limit.SendMessage("OnTriggerEnter2D", other);
			Assert.Equal(GameState.Started, scene.Events.CurrentState);

			// The kunai comes from the Kana-tagged prefab, so its entering ends the game.
			var kunai = scene.Spawn("か", 2f).gameObject.AddComponent<BoxCollider2D>();
			limit.SendMessage("OnTriggerEnter2D", kunai);

			Assert.Equal(GameState.GameOver, scene.Events.CurrentState);
			Object.Destroy(limit);
			Object.Destroy(other.gameObject);
			scene.Destroy();
		}

		[Fact]
		public void TheBombThrowsAtEveryUntargetedKunaiAndClearsTheTypedAnswer()
		{
			var scene = new GameScene();
			scene.Spawn("か", 2f);
			scene.Spawn("し", 3f);
			scene.Spawn("つ", 4f);
			// か is aimed at before the bomb, so the bomb throws only at し and つ: 1 + 2 = 3
			// shurikens.
			NinjaKanaEvents.Instance.InputSucceded("ka", "ka");
			var keyboard = new GameObject("Keyboard");
			var input = keyboard.AddComponent<VirtualKeyboardInputData>();
			input.SetValue("ts");
			var clearer = keyboard.AddComponent<NinjaKanaClearer>();
			SerializedFields.Set(clearer, "_currentKunai", scene.Kunai);
			SerializedFields.Set(clearer, "_inputData", input);

			clearer.Trigger(keyboard);

			Assert.Equal(3, scene.Shurikens.Length);
			Assert.All(scene.Kunai.Value, k => Assert.True(k.IsTargeted));
			// The partly typed "ts" is cleared as well.
			Assert.True(string.IsNullOrEmpty(input.Value));
			Object.Destroy(keyboard);
			scene.Destroy();
		}

		[Fact]
		public void TypingAKunaisRomajiThrowsAtItAndASubmittedMissThrowsAtADecoy()
		{
			var scene = new GameScene();
			var ka = scene.Spawn("か", 2f);
			var shi = scene.Spawn("し", 3f);
			var keyboard = new GameObject("Keyboard");
			var input = keyboard.AddComponent<VirtualKeyboardInputData>();
			SerializedFields.Set(keyboard.AddComponent<NinjaKanaInputChecker>(), "_currentKunai", scene.Kunai);
			PlayerLoop.RunFrames(1);

			// A lone 'k' matches no romaji yet, so nothing is thrown.
			input.ProcessCharInput('k', false);
			Assert.Empty(scene.Shurikens);
			input.ProcessCharInput('a', false);
			Assert.True(ka.IsTargeted);
			Assert.Single(scene.Shurikens);
			// A match clears the typed text for the next answer.
			Assert.Equal("", input.Value);
			// "si", the other spelling of し.
			input.SetValue("si");
			Assert.True(shi.IsTargeted);

			// か is already aimed at: "ka" matches nothing now, and submitted it misses.
			input.SetValue("ka");
			Assert.Equal(2, scene.Shurikens.Length);
			// Submitting adds a third shuriken and clears the text. Its hit on the decoy removes
			// it, leaving the two aimed at kunai.
			input.ValidateInput();
			Assert.Equal(3, scene.Shurikens.Length);
			Assert.Equal("", input.Value);
			GameScene.Hit(scene.Shurikens.Last(), scene.Decoy);
			Assert.Equal(2, scene.Shurikens.Length);
			Object.Destroy(keyboard);
			scene.Destroy();
		}

		[Fact]
		public void BackToTheMenuReleasesEveryKunaiAndShuriken()
		{
			var scene = new GameScene();
			scene.Spawn("か", 2f);
			scene.Spawn("し", 3f);
			NinjaKanaEvents.Instance.InputSucceded("ka", "ka");

			// Returning to NotStarted empties the list, destroys every kunai in the container and
			// removes the shurikens in flight, targeted or not.
			scene.Events.SetState(GameState.NotStarted);

			Assert.Equal(0, scene.Kunai.Count);
			Assert.Empty(scene.Shurikens);
			Assert.Empty(scene.KunaiContainer.GetComponentsInChildren<KunaiHandler>());
			scene.Destroy();
		}
	}
}
