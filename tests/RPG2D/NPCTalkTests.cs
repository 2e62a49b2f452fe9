/*
 * Tests the NPC dialogue flow end to end. A sibling selector supplies the node, NPCInteractable
 * starts that node through NPCDialogueManager, and the tests watch three streams: the manager's
 * static started and finished streams and the interactable's own finished stream. Each test builds
 * a DialogueScene and adds the manager, wired to the scene's name data. It then moves the dialogue
 * on by typing the text fully, pressing Continue and running two frames. Each finished entry is an
 * (npc, flag) pair, and the flag is true only when the dialogue was cancelled.
 */
using System.Collections.Generic;
using Dialogue;
using RPG2D;
using Tests.Dialogue;
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.RPG2D
{
	/// <summary>A selector that always gives one dialogue, as an interactable's sibling.</summary>
	internal sealed class FixedDialogueSelector : MonoBehaviour, IDialogueSelector
	{
		/// <summary>
		/// Returned unchanged on every GetDialogue call. The test sets it while the owning object
		/// is still inactive.
		/// </summary>
		public DialogueNodeData Dialogue;

		public DialogueNodeData GetDialogue() => Dialogue;
	}

	public class NPCTalkTests
	{
		/// <summary>
		/// Puts an NPCReactiveDataContainer on the scene root beside the manager. It also gives the
		/// manager the scene's name data through its private serialized field.
		/// </summary>
		private static NPCDialogueManager AddNPCManager(DialogueScene scene)
		{
			scene.Root.AddComponent<NPCReactiveDataContainer>();
			var manager = scene.Root.AddComponent<NPCDialogueManager>();
			SerializedFields.Set(manager, "_nameData", scene.Name);
			return manager;
		}

		/// <summary>
		/// Makes an NPCData asset whose serialized name is the given text wrapped as GameText.
		/// </summary>
		private static NPCData NewNPC(string name)
		{
			var npc = ScriptableObject.CreateInstance<NPCData>();
			SerializedFields.Set(npc, "_npcName", GameText.FromText(name));
			return npc;
		}

		[Fact]
		public void TalkingToAnNPCRunsTheSelectedDialogueWithItAsSpeakerAndEndsTheInteraction()
		{
			using var scene = new DialogueScene();
			var manager = AddNPCManager(scene);
			var npc = NewNPC("Baker");
			var node = DialogueScene.Node("Greeting", "Hello");
			var talker = new GameObject("Baker");
			// The object stays inactive while the selector and interactable are added and the NPC
			// data is set, so the components are enabled only once all of it is in place.
			talker.SetActive(false);
			talker.AddComponent<FixedDialogueSelector>().Dialogue = node;
			var interactable = talker.AddComponent<NPCInteractable>();
			SerializedFields.Set(interactable, "_npcData", npc);
			talker.SetActive(true);
			var started = new List<NPCData>();
			var finished = new List<(NPCData, bool)>();
			int interactionsFinished = 0;
			// These are static streams, so the subscriptions are disposed at the end of the test
			// and stop collecting events from other tests.
			using var startedSub = NPCDialogueManager.OnDialogueStarted.Subscribe(s => started.Add(s.npc));
			using var finishedSub = NPCDialogueManager.OnDialogueFinished.Subscribe(f => finished.Add(f));
			using var finishedInteraction = interactable.OnInteractionFinished.Subscribe(_ => interactionsFinished++);

			Assert.Null(interactable.Image);
			// InteractionAction takes a null argument here. The start takes effect within
			// Subscribe: the current NPC, the started event and the scene's node are checked right
			// after it with no frames run.
			interactable.InteractionAction(null).Subscribe();
			Assert.Same(npc, manager.CurrentNPC);
			Assert.Equal(new[] { npc }, started);
			Assert.Same(node, scene.Current.Value);

			// The text is typed fully first, so Continue closes the single-line node. The two
			// frames let the close finish before the asserts.
			scene.TypeFully();
			scene.Continue.onClick.Invoke();
			PlayerLoop.RunFrames(2);

			// The false flag marks a dialogue that ran to its end.
			Assert.Equal(new[] { (npc, false) }, finished);
			Assert.Null(manager.CurrentNPC);
			Assert.Equal(1, interactionsFinished);
			Object.Destroy(talker);
		}

		[Fact]
		public void AnNPCDialogueIsRefusedWhileAnotherRunsAndCancellingReportsIt()
		{
			using var scene = new DialogueScene();
			var manager = AddNPCManager(scene);
			var baker = NewNPC("Baker");
			var smith = NewNPC("Smith");
			var results = new List<bool>();
			var finished = new List<(NPCData, bool)>();
			using var finishedSub = NPCDialogueManager.OnDialogueFinished.Subscribe(f => finished.Add(f));

			// The first start stays open on its two lines. The second start is refused at once and
			// reports false, and the baker stays current.
			manager.StartNPCDialogueObservable(DialogueScene.Node("Chat", "One", "Two"), baker).Subscribe(results.Add);
			manager.StartNPCDialogueObservable(DialogueScene.Node("Other", "Three"), smith).Subscribe(results.Add);
			Assert.Equal(new[] { false }, results);
			Assert.Same(baker, manager.CurrentNPC);

			// Stopping the running dialogue makes its own observable report false as well. The
			// finished stream then gets (baker, true) for the cancellation.
			manager.StopDialogue();
			PlayerLoop.RunFrames(2);

			Assert.Equal(new[] { false, false }, results);
			Assert.Equal(new[] { (baker, true) }, finished);
		}

		[Fact]
		public void AForcedNPCDialogueCancelsTheRunningOneThenRunsToItsEnd()
		{
			using var scene = new DialogueScene();
			var manager = AddNPCManager(scene);
			var baker = NewNPC("Baker");
			var smith = NewNPC("Smith");
			var finished = new List<(NPCData, bool)>();
			using var finishedSub = NPCDialogueManager.OnDialogueFinished.Subscribe(f => finished.Add(f));
			manager.StartDialogueWithNPC(DialogueScene.Node("Chat", "One", "Two"), baker);

			// forceOpen cancels the baker's dialogue and opens the smith's.
			// DialogueScene.FramesPerSecond frames are run before the smith is checked as current.
			manager.StartDialogueWithNPC(DialogueScene.Node("Other", "Three"), smith, forceOpen: true);
			PlayerLoop.RunFrames(DialogueScene.FramesPerSecond);
			Assert.Same(smith, manager.CurrentNPC);
			scene.TypeFully();
			scene.Continue.onClick.Invoke();
			PlayerLoop.RunFrames(2);

			// The order shows the forced cancellation is reported before the new dialogue ends
			// normally. After that, no NPC is current.
			Assert.Equal(new[] { (baker, true), (smith, false) }, finished);
			Assert.Null(manager.CurrentNPC);
		}
	}
}
