/*
 * Tests FloorSwitcher through an Elevator that builds one FloorData per floor, each with its own
 * dialogue node and a sound registered with Addressables. The Elevator wires the switcher to a
 * current-floor variable, the last-dialogue holder and the floor list. A CountingTriggerable sits
 * on the same object. Setting the last dialogue to a floor's node is what drives the switcher, and
 * the counter shows whether it triggered that object.
 */
using System.Collections.Generic;
using Dialogue;
using RPG2D;
using Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Tests.RPG2D
{
	/// <summary>Counts the triggers it receives, as the elevator's door or animation would.</summary>
	internal sealed class CountingTriggerable : MonoBehaviour, ITriggerable
	{
		public int Triggers;

		public void Trigger(GameObject source) => Triggers++;

		public void Cancel()
		{
		}

		public bool HasNoEffect() => false;
	}

	public class FloorSwitcherTests
	{
		private sealed class Elevator : System.IDisposable
		{
			public readonly IntReactiveVariable Floor = ScriptableObject.CreateInstance<IntReactiveVariable>();
			public readonly ReactiveDialogueNodeDataHolder LastDialogue = ScriptableObject.CreateInstance<ReactiveDialogueNodeDataHolder>();
			public readonly List<FloorData> Floors = new List<FloorData>();
			public readonly GameObject Root = new GameObject("Elevator");
			public readonly AudioSource Audio;
			public readonly CountingTriggerable Door;

			/// <summary>
			/// Root stays inactive until the switcher's fields are set; one frame then runs its
			/// startup.
			/// </summary>
			public Elevator(float delaySec, params int[] floors)
			{
				Root.SetActive(false);
				Audio = Root.AddComponent<AudioSource>();
				foreach (int floor in floors)
				{
					var data = ScriptableObject.CreateInstance<FloorData>();
					data.Floor = floor;
					data.DialogueTrigger = ScriptableObject.CreateInstance<DialogueNodeData>();
					string key = "rpg2d-floor-" + floor;
					// Each floor gets its own key, so each floor's sound resolves to a clip of its
					// own.
					Addressables.Register(key, AudioClip.Create(key, 4410, 1, 44100, false));
					data.FloorReachedSound = ScriptableObject.CreateInstance<GameSound>();
					data.FloorReachedSound.SetValue(new AssetReferenceAudio(key));
					Floors.Add(data);
				}
				var list = ScriptableObject.CreateInstance<FloorDataList>();
				SerializedFields.Set(list, "_value", Floors.ToArray());
				Door = Root.AddComponent<CountingTriggerable>();
				var switcher = Root.AddComponent<FloorSwitcher>();
				SerializedFields.Set(switcher, "_currentFloor", Floor);
				SerializedFields.Set(switcher, "_lastDialogue", LastDialogue);
				SerializedFields.Set(switcher, "_floors", list);
				SerializedFields.Set(switcher, "_floorChangeTriggerDelaySec", delaySec);
				Root.SetActive(true);
				PlayerLoop.RunFrames(1);
			}

			public void Dispose() => Object.Destroy(Root);
		}

		[Fact]
		public void FinishingAFloorsDialogueMovesTheElevatorThereAfterTheDelayWithItsSound()
		{
			using var elevator = new Elevator(0.5f, 0, 3);

			// The door is triggered at once, but the floor stays 0 until the 0.5 s delay has
			// passed.
			elevator.LastDialogue.SetValue(elevator.Floors[1].DialogueTrigger);
			Assert.Equal(1, elevator.Door.Triggers);
			Assert.Equal(0, elevator.Floor.Value);

			PlayerLoop.RunFrames(20);
			// Twenty frames later the elevator is on floor 3 and the arrival sound has played
			// once.
			Assert.Equal(3, elevator.Floor.Value);
			Assert.Single(elevator.Audio.OneShots);
		}

		[Fact]
		public void TheCurrentFloorOrAnotherDialogueLeavesTheElevatorStill()
		{
			using var elevator = new Elevator(0f, 0, 3);

			// Floor 0 is already the current floor and the fresh node belongs to no floor, so
			// nothing is triggered even with no delay.
			elevator.LastDialogue.SetValue(elevator.Floors[0].DialogueTrigger);
			elevator.LastDialogue.SetValue(ScriptableObject.CreateInstance<DialogueNodeData>());
			PlayerLoop.RunFrames(5);

			Assert.Equal(0, elevator.Door.Triggers);
			Assert.Equal(0, elevator.Floor.Value);
			Assert.Empty(elevator.Audio.OneShots);
		}
	}
}
