/*
 * Tests two RPG2D components, each configured through its private serialized fields. The first is
 * a dialogue selector that picks a dialogue by unlocked secrets. The second overrides a
 * directional teleporter's destination according to the current floor. The override type and its
 * non-public nested entry type are reached by name and reflection, so their entries are built with
 * Activator and field setters.
 */
using System;
using System.Reflection;
using Dialogue;
using RPG2D;
using Secrets;
using Tests.Tools;
using Tests.Tools2DDirection;
using Tools;
using Tools2D.Direction;
using UnityEngine;
using Xunit;

namespace Tests.RPG2D
{
	public class RPG2DTests
	{
		/// <summary>
		/// Creates a SecretData asset identified only by its serialized key.
		/// </summary>
		private static SecretData NewSecret(string key)
		{
			var secret = ScriptableObject.CreateInstance<SecretData>();
			SerializedFields.Set(secret, "_key", key);
			return secret;
		}

		/// <summary>
		/// Builds the selector on a new GameObject. Each (secret, dialogue) tuple becomes one
		/// DialogueBasedOnSecret entry, in the order given, and the first-found test depends on
		/// that order.
		/// </summary>
		private static DialogueBasedOnSecretUnlockedSelector NewSecretSelector(SecretsSavedDataHolder saved, DialogueNodeData fallback, params (SecretData, DialogueNodeData)[] entries)
		{
			var selector = new GameObject("Selector").AddComponent<DialogueBasedOnSecretUnlockedSelector>();
			SerializedFields.Set(selector, "_secretSavedData", saved);
			SerializedFields.Set(selector, "_defaultDialogue", fallback);
			SerializedFields.Set(selector, "_dialoguesBasedOnSecret", Array.ConvertAll(entries, e => new DialogueBasedOnSecretUnlockedSelector.DialogueBasedOnSecret { Secret = e.Item1, Dialogue = e.Item2 }));
			return selector;
		}

		[Fact]
		public void SecretSelectorGivesTheDialogueOfTheFirstFoundSecretInListOrder()
		{
			using var folder = new TempDataFolder();
			var saved = ScriptableObject.CreateInstance<SecretsSavedDataHolder>();
			var first = NewSecret("first");
			var second = NewSecret("second");
			var fallback = ScriptableObject.CreateInstance<DialogueNodeData>();
			var firstDialogue = ScriptableObject.CreateInstance<DialogueNodeData>();
			var secondDialogue = ScriptableObject.CreateInstance<DialogueNodeData>();
			var selector = NewSecretSelector(saved, fallback, (first, firstDialogue), (second, secondDialogue));

			// With no secret unlocked, the default dialogue comes back.
			Assert.Same(fallback, selector.GetDialogue());

			// Unlocking only the second secret selects its dialogue. Once the first is unlocked
			// too, the first entry wins because the list order decides, not the unlock order.
			saved.UnlockSecret(second, false);
			Assert.Same(secondDialogue, selector.GetDialogue());

			saved.UnlockSecret(first, false);
			Assert.Same(firstDialogue, selector.GetDialogue());
			UnityEngine.Object.DestroyImmediate(selector.gameObject);
		}

		[Fact]
		public void FloorTeleporterGoesToTheCurrentFloorsDestinationOrElseTheFirst()
		{
			using var scene = new DirectionScene();
			var floorOne = scene.NewObject("FloorOne");
			floorOne.transform.position = new Vector3(1f, 10f, 0f);
			var floorTwo = scene.NewObject("FloorTwo");
			floorTwo.transform.position = new Vector3(2f, 20f, 0f);
			var floor = ScriptableObject.CreateInstance<IntReactiveVariable>();
			// The current floor is 2, so the floor-2 entry is expected to supply the destination
			// (2, 20, 0).
			floor.SetValue(2);

			var child = scene.NewChild("Door");
			var teleporter = child.AddComponent<DirectionalObjectTeleporterOnTriggerEnter2D>();
			// The type is looked up by its full name and added as a plain Component, so it is
			// configured only through SerializedFields.
			var overriderType = DirectionScene.GameType("RPG2D.TeleporterDestinationOverriderAccordingToCurrentFloor");
			var overrider = child.AddComponent(overriderType);
			// FloorAndDestination is nested and non-public, so the array is made with
			// Array.CreateInstance and filled through SetValue.
			var entryType = overriderType.GetNestedType("FloorAndDestination", BindingFlags.NonPublic);
			var entries = Array.CreateInstance(entryType, 2);
			entries.SetValue(NewEntry(entryType, 1, floorOne.transform), 0);
			entries.SetValue(NewEntry(entryType, 2, floorTwo.transform), 1);
			SerializedFields.Set(overrider, "_currentFloor", floor);
			SerializedFields.Set(overrider, "_destinations", entries);
			child.SetActive(true);
			PlayerLoop.RunFrames(1);

			teleporter.Teleport(scene.Walker);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new Vector3(2f, 20f, 0f), scene.Walker.transform.position);

			// A floor with no entry falls back to the first one.
			floor.SetValue(7);
			// Floor 7 has no entry while entries exist only for floors 1 and 2. The walker is
			// therefore expected at floorOne's (1, 10, 0).
			teleporter.Teleport(scene.Walker);
			PlayerLoop.RunFrames(2);
			Assert.Equal(new Vector3(1f, 10f, 0f), scene.Walker.transform.position);
		}

		private static object NewEntry(Type entryType, int floor, Transform destination)
		{
			// The true flag allows a non-public constructor. GetField with only a name finds
			// public fields, so a renamed field makes it return null and the SetValue call throw.
			var entry = Activator.CreateInstance(entryType, true);
			entryType.GetField("Floor").SetValue(entry, floor);
			entryType.GetField("Destination").SetValue(entry, destination);
			return entry;
		}
	}
}
