/*
 * Checks that TriggerOnStart and TriggerOnEnable fire every triggerable on their own object. Here
 * the triggerables are ObjectEnabler and ObjectDisabler, pointed at a target through their
 * _gameObject field. TriggerOnStart fires on the first frame or after _delaySec; TriggerOnEnable
 * fires each time its object becomes active. Clean destroys the objects and runs a frame so they
 * are gone before the next test.
 */
using System;
using Tools;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Tools
{
	public class TriggerTests
	{
		// The triggerables are internal to the game: a scene names them, as here by their type name.
		private static Type GameType(string name) => typeof(BaseTrigger).Assembly.GetType("Tools." + name);

		/// <summary>
		/// The target starts inactive so that enabling it can be seen. The trigger object is
		/// active, so Start runs on the next frame.
		/// </summary>
		private static (GameObject trigger, GameObject target) SceneWithEnablerOnStart(float delaySec = 0f)
		{
			var target = new GameObject("Door");
			target.SetActive(false);
			var trigger = new GameObject("DoorOpenerOnStart");
			var enabler = trigger.AddComponent(GameType("ObjectEnabler"));
			SerializedFields.Set(enabler, "_gameObject", target);
			var onStart = trigger.AddComponent<TriggerOnStart>();
			SerializedFields.Set(onStart, "_delaySec", delaySec);
			return (trigger, target);
		}

		private static void Clean(params GameObject[] objects)
		{
			foreach (var go in objects)
				Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void TriggerOnStartFiresItsTargetsAtTheFirstFrame()
		{
			var (trigger, target) = SceneWithEnablerOnStart();
			Assert.False(target.activeSelf);

			PlayerLoop.RunFrames(1);

			Assert.True(target.activeSelf);
			Clean(trigger, target);
		}

		[Fact]
		public void DelayedTriggerWaitsForItsDelay()
		{
			var (trigger, target) = SceneWithEnablerOnStart(0.5f);

			// 0.5 s is 15 frames at 1/30 s. The door is still shut after 5 frames and open after
			// 20, which leaves a margin past 15.
			PlayerLoop.RunFrames(5);
			Assert.False(target.activeSelf);

			PlayerLoop.RunFrames(15);
			Assert.True(target.activeSelf);
			Clean(trigger, target);
		}

		[Fact]
		public void TriggerFiresEveryTriggerableOnItsObject()
		{
			var first = new GameObject("First");
			var second = new GameObject("Second");
			var trigger = new GameObject("Trigger");
			// Two disablers on one object show that the trigger reaches both, not just the first.
			SerializedFields.Set(trigger.AddComponent(GameType("ObjectDisabler")), "_gameObject", first);
			SerializedFields.Set(trigger.AddComponent(GameType("ObjectDisabler")), "_gameObject", second);
			trigger.AddComponent<TriggerOnStart>();

			PlayerLoop.RunFrames(1);

			Assert.False(first.activeSelf);
			Assert.False(second.activeSelf);
			Clean(trigger, first, second);
		}

		[Fact]
		public void TriggerOnEnableFiresEachTimeItsObjectIsEnabled()
		{
			var target = new GameObject("Target");
			var trigger = new GameObject("Trigger");
			SerializedFields.Set(trigger.AddComponent(GameType("ObjectDisabler")), "_gameObject", target);
			// Adding TriggerOnEnable to the active object fires it at once, so the target is
			// already disabled.
			trigger.AddComponent<TriggerOnEnable>();
			Assert.False(target.activeSelf);

			// While the trigger is inactive, the target stays active through a frame. Enabling the
			// trigger again fires it without a frame.
			trigger.SetActive(false);
			target.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.True(target.activeSelf);

			trigger.SetActive(true);
			Assert.False(target.activeSelf);
			Clean(trigger, target);
		}
	}
}
