/*
 * Tests for scene components that react when a dialogue node finishes, and for components that
 * start, cancel or select dialogues. Each reaction is added to an inactive object, so its
 * serialized fields, above all the scene's Finished holder, are set before the object wakes. Play
 * runs a node through the manager to its end, which puts that node in Finished.
 * CountingTriggerable is the target that triggers fire, and it counts each call.
 */
using System.Collections.Generic;
using Dialogue;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Dialogue
{
	/// <summary>
	/// A scene object that counts the times a trigger fired it.
	/// </summary>
	internal sealed class CountingTriggerable : MonoBehaviour, ITriggerable
	{
		/// <summary>
		/// Raised by one on each Trigger call. The tests compare it to the number of times a
		/// reaction should have fired.
		/// </summary>
		public int Count;

		public bool HasNoEffect() => false;

		public void Trigger(GameObject source) => Count++;
	}

	public class DialogueReactionsTests
	{
		/// <summary>
		/// Frames per second of simulated time, used to turn delays given in seconds into frame
		/// counts.
		/// </summary>
		private const int Fps = DialogueScene.FramesPerSecond;

		/// <summary>
		/// Unity defers Awake on an inactive object until it is activated, so components added here
		/// can have their fields set first.
		/// </summary>
		private static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>Plays a whole node through the manager: its texts, then the end.</summary>
		private static void Play(DialogueScene scene, DialogueNodeData node)
		{
			// Starts the node with no portrait, then continues once per text, so that the last
			// continue ends the node. It runs two frames before the caller checks the reaction.
			scene.Manager.StartInteractiveDialogueObservable(node, null).Subscribe();
			for (int i = 0; i < node.NText; i++)
				scene.Data.ContinueOrEndDialogue();
			PlayerLoop.RunFrames(2);
		}

		/// <summary>
		/// The trigger watches node, so playing other first must not fire it. After node ends, the
		/// 1 s delay is 30 frames. At 15 frames the count is still 0, and after 15 + 2 more frames
		/// it is 1.
		/// </summary>
		[Fact]
		public void ATriggerFiresAfterItsNodeFinishesOnceItsDelayWentBy()
		{
			using var scene = new DialogueScene();
			var node = DialogueScene.Node("Quest", "Bring me a fish");
			var other = DialogueScene.Node("Chat", "Nice day");
			var go = Inactive("Trigger");
			var counter = go.AddComponent<CountingTriggerable>();
			var trigger = go.AddComponent<TriggerAfterDialogue>();
			SerializedFields.Set(trigger, "_lastDialogueNode", scene.Finished);
			SerializedFields.Set(trigger, "_trigger", node);
			SerializedFields.Set(trigger, "_delaySec", 1f);
			go.SetActive(true);

			Play(scene, other);
			PlayerLoop.RunFrames(2 * Fps);
			Assert.Equal(0, counter.Count);

			Play(scene, node);
			PlayerLoop.RunFrames(Fps / 2);
			Assert.Equal(0, counter.Count);
			PlayerLoop.RunFrames(Fps / 2 + 2);
			Assert.Equal(1, counter.Count);
			// DialogueTrigger gives back the node that was set in _trigger.
			Assert.Same(node, trigger.DialogueTrigger);
			Object.Destroy(go);
		}

		/// <summary>
		/// TriggerAfterDialogues fires each time any listed node finishes. b and a each count once
		/// and the unlisted C does not, which gives 2.
		/// </summary>
		[Fact]
		public void ATriggerForSeveralNodesFiresAfterAnyOfThem()
		{
			using var scene = new DialogueScene();
			var a = DialogueScene.Node("A", "a");
			var b = DialogueScene.Node("B", "b");
			var go = Inactive("Trigger");
			var counter = go.AddComponent<CountingTriggerable>();
			var trigger = go.AddComponent<TriggerAfterDialogues>();
			SerializedFields.Set(trigger, "_lastDialogueNode", scene.Finished);
			SerializedFields.Set(trigger, "_triggers", new[] { a, b });
			go.SetActive(true);

			Play(scene, b);
			Play(scene, DialogueScene.Node("C", "c"));
			Play(scene, a);

			Assert.Equal(2, counter.Count);
			Object.Destroy(go);
		}

		/// <summary>
		/// first advances the sequence. The breaker node breaks it, and second on its own is out of
		/// turn and breaks it again, so nothing has fired yet. Then first advances it, a neutral
		/// node leaves it as it is, and second completes it, firing once. The sound list mirrors
		/// the step list, with the correct clip for each "+" and the wrong clip for each break.
		/// Completing adds to neither list.
		/// </summary>
		[Fact]
		public void ASequenceTriggerFiresWhenItsNodesFinishInOrderAndPlaysFeedback()
		{
			using var scene = new DialogueScene();
			var first = DialogueScene.Node("First", "1");
			var second = DialogueScene.Node("Second", "2");
			var breaker = DialogueScene.Node("Breaker", "x");
			var go = Inactive("Sequence");
			var audio = go.AddComponent<AudioSource>();
			var counter = go.AddComponent<CountingTriggerable>();
			var sequence = go.AddComponent<TriggerAfterDialogueSequence>();
			SerializedFields.Set(sequence, "_lastDialogueNode", scene.Finished);
			SerializedFields.Set(sequence, "_dialoguesToTriggerInOrder", new[] { first, second });
			SerializedFields.Set(sequence, "_dialoguesBreakingTheSequence", new[] { breaker });
			// The feedback component is looked up by name in the game assembly and given the
			// scene's two sounds.
			var feedback = go.AddComponent(DialogueScene.GameType("Dialogue.SoundFeedbackAccordingToDialogueSequence"));
			SerializedFields.Set(feedback, "_successFeedback", scene.CorrectSound);
			SerializedFields.Set(feedback, "_failFeedback", scene.WrongSound);
			var steps = new List<string>();
			go.SetActive(true);
			// Subscribed after activation, so only the steps from the plays below are recorded.
			sequence.OnSequenceIncremented.Subscribe(_ => steps.Add("+"));
			sequence.OnSequenceBroken.Subscribe(_ => steps.Add("broken"));

			Play(scene, first);
			Play(scene, breaker);
			Play(scene, second);
			Assert.Equal(0, counter.Count);
			Play(scene, first);
			Play(scene, DialogueScene.Node("Neutral", "n"));
			Play(scene, second);

			// The second node out of turn breaks the sequence too.
			Assert.Equal(1, counter.Count);
			Assert.Equal(new[] { "+", "broken", "broken", "+" }, steps);
			Assert.Equal(new[] { "dialogue070-correct", "dialogue070-wrong", "dialogue070-wrong", "dialogue070-correct" },
				audio.OneShots.ConvertAll(c => c.name));
			Object.Destroy(go);
		}

		/// <summary>
		/// The enabler hides Content one frame after waking. It shows Content when node ends, keeps
		/// it shown when the ignored node ends, and hides it when any other node ends.
		/// </summary>
		[Fact]
		public void AWidgetShowsAfterItsNodeAndHidesAfterAnotherButAnIgnoredOne()
		{
			using var scene = new DialogueScene();
			var node = DialogueScene.Node("Reward", "Take this");
			// A node without texts ends at once, with no empty finished value before it.
			var ignored = DialogueScene.Node("Aside");
			var go = Inactive("Reward");
			var content = DialogueScene.Child(go, "Content");
			var enabler = go.AddComponent(DialogueScene.GameType("Dialogue.ObjectEnablerAccordingToDialogue"));
			SerializedFields.Set(enabler, "_content", content);
			SerializedFields.Set(enabler, "_enableOnDialogue", node);
			SerializedFields.Set(enabler, "_ignoreDialogues", new[] { ignored });
			SerializedFields.Set(enabler, "_lastDialogueNode", scene.Finished);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);

			Play(scene, node);
			Assert.True(content.activeSelf);
			Play(scene, ignored);
			Assert.True(content.activeSelf);
			Play(scene, DialogueScene.Node("Other", "o"));
			Assert.False(content.activeSelf);
			Object.Destroy(go);
		}

		/// <summary>
		/// ObjectSpawnerAfterDialogue activates its _gameObject only when its _trigger node ends.
		/// Another node finishing leaves the gate inactive.
		/// </summary>
		[Fact]
		public void AnObjectIsSetActiveAfterItsNode()
		{
			using var scene = new DialogueScene();
			var node = DialogueScene.Node("OpenGate", "The gate opens");
			var gate = Inactive("Gate");
			var go = Inactive("Spawner");
			var spawner = go.AddComponent<ObjectSpawnerAfterDialogue>();
			SerializedFields.Set(spawner, "_lastDialogue", scene.Finished);
			SerializedFields.Set(spawner, "_trigger", node);
			SerializedFields.Set(spawner, "_gameObject", gate);
			go.SetActive(true);

			Play(scene, DialogueScene.Node("Other", "o"));
			Assert.False(gate.activeSelf);
			Play(scene, node);

			Assert.True(gate.activeSelf);
			Object.Destroy(go);
			Object.Destroy(gate);
		}

		/// <summary>
		/// TextInfoDialogueStarter opens the info screen with its texts, and its text lands in the
		/// GameTextDataContainer on the root itself, not the one on the Name child.
		/// DialogueCanceler then ends the running dialogue as canceled within two frames.
		/// </summary>
		[Fact]
		public void TriggerablesStartAnInfoBoxAndCancelTheRunningDialogue()
		{
			using var scene = new DialogueScene();
			var go = new GameObject("Sign");
			var starter = go.AddComponent<TextInfoDialogueStarter>();
			SerializedFields.Set(starter, "_texts", new[] { GameText.FromText("Danger ahead") });
			var canceler = (ITriggerable)go.AddComponent(DialogueScene.GameType("Dialogue.DialogueCanceler"));

			starter.Trigger(go);
			Assert.True(scene.InfoScreen.IsInStack.Value);
			Assert.Equal("Danger ahead", scene.Root.GetComponent<GameTextDataContainer>().Value.ToString());

			canceler.Trigger(go);
			PlayerLoop.RunFrames(2);
			Assert.False(scene.Manager.IsDialogueRunning);
			Assert.True(scene.Manager.LastDialogueCanceled);
			Object.Destroy(go);
		}

		/// <summary>
		/// SingleDialogueSelector gives its one node. DialogueBasedOnPositionSelector gives the
		/// node whose point is nearest its object. From the origin, B at (2, 1, 0) is about 2.24
		/// away against 10 for A, so the answer is near. At (9, 0, 0), A is 1 away against about
		/// 7.07 for B, so the answer is far.
		/// </summary>
		[Fact]
		public void SelectorsGiveTheirNodeOrTheNearestOne()
		{
			var near = DialogueScene.Node("Near", "n");
			var far = DialogueScene.Node("Far", "f");
			var npc = new GameObject("Npc");
			var single = npc.AddComponent<SingleDialogueSelector>();
			SerializedFields.Set(single, "_dialogue", near);
			var byPosition = npc.AddComponent<DialogueBasedOnPositionSelector>();
			var a = new GameObject("A");
			a.transform.position = new Vector3(10f, 0f, 0f);
			var b = new GameObject("B");
			b.transform.position = new Vector3(2f, 1f, 0f);
			SerializedFields.Set(byPosition, "_dialoguesBasedOnPosition", new[]
			{
				new DialogueBasedOnPositionSelector.DialogueBasedOnPosition { Position = a.transform, Dialogue = far },
				new DialogueBasedOnPositionSelector.DialogueBasedOnPosition { Position = b.transform, Dialogue = near },
			});

			Assert.Same(near, ((IDialogueSelector)single).GetDialogue());
			Assert.Same(near, byPosition.GetDialogue());
			npc.transform.position = new Vector3(9f, 0f, 0f);
			Assert.Same(far, byPosition.GetDialogue());
			Object.Destroy(npc);
			Object.Destroy(a);
			Object.Destroy(b);
			PlayerLoop.RunFrames(1);
		}
	}
}
