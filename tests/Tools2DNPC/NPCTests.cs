/*
 * Checks the components that apply NPC data to game objects: wearing an NPC's skin, setting voice
 * pitch from the current speaker, showing or hiding objects by whether a speaker is present, and
 * giving random NPC skins to slots. Objects are built inactive so that every component is added
 * and configured before Unity wakes them. NPC assets get their private fields set by reflection.
 * Dispose destroys the root objects and runs a frame so that the deferred destruction completes.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools2D.NPC;
using Tools2D.Skin;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Tools2DNPC
{
	public class NPCTests : System.IDisposable
	{
		private readonly List<GameObject> _objects = new List<GameObject>();

		private GameObject NewObject(string name, GameObject parent = null)
		{
			var gameObject = new GameObject(name);
			// Only root objects are tracked, because destroying a root also destroys its children.
			gameObject.SetActive(false);
			if (parent != null)
				gameObject.transform.SetParent(parent.transform, false);
			else
				_objects.Add(gameObject);
			return gameObject;
		}

		private static NPCData NewNpc(string name, float pitch = 1f)
		{
			var npc = ScriptableObject.CreateInstance<NPCData>();
			SerializedFields.Set(npc, "_key", name.ToLowerInvariant());
			SerializedFields.Set(npc, "_npcName", GameText.FromText(name));
			SerializedFields.Set(npc, "_characterSkin", new CharacterSkin());
			SerializedFields.Set(npc, "_pitch", pitch);
			return npc;
		}

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			// Object.Destroy takes effect at the end of the frame, so one frame runs before the
			// next test.
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ACharacterWearsItsNpcsSkinFromAwake()
		{
			var fox = NewNpc("Fox");
			var character = NewObject("Fox");
			SerializedFields.Set(character.AddComponent<NPCDataContainer>(), "_data", fox);
			var sprite = NewObject("Sprite", character);
			var skin = sprite.AddComponent<CharacterSkinDataContainer>();
			character.AddComponent<NPCSpriteAnimationsInitializer>();
			sprite.SetActive(true);

			// No frame is run here, so the skin container must already hold the NPC's skin as soon
			// as the character is activated.
			character.SetActive(true);

			Assert.Same(fox.GetSkin(), skin.Value);
		}

		[Fact]
		public void TheVoicePitchFollowsTheCurrentSpeaker()
		{
			var dialogue = NewObject("Dialogue");
			var speaker = dialogue.AddComponent<NPCReactiveDataContainer>();
			var voice = NewObject("Voice", dialogue);
			var audio = voice.AddComponent<AudioSource>();
			voice.AddComponent<NPCAudioPitchSetter>();
			dialogue.SetActive(true);
			voice.SetActive(true);
			PlayerLoop.RunFrames(1);

			speaker.SetValue(NewNpc("Owl", pitch: 0.9f));
			Assert.Equal(0.9f, audio.pitch);
			// No speaker leaves the last pitch.
			speaker.SetValue(null);
			Assert.Equal(0.9f, audio.pitch);
		}

		[Fact]
		public void ObjectsShowWhetherAnNpcIsThere()
		{
			var dialogue = NewObject("Dialogue");
			var speaker = dialogue.AddComponent<NPCReactiveDataContainer>();
			var portrait = NewObject("Portrait", dialogue);
			portrait.AddComponent<ObjectEnablerAccordingToNPCData>();
			var narrator = NewObject("NarratorFrame", dialogue);
			// The narrator frame is the inverse case: it shows while no NPC speaks and hides once
			// one does.
			SerializedFields.Set(narrator.AddComponent<ObjectEnablerAccordingToNPCData>(), "_activeWhenNull", true);
			portrait.SetActive(true);
			narrator.SetActive(true);
			dialogue.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.False(portrait.activeSelf);
			Assert.True(narrator.activeSelf);

			speaker.SetValue(NewNpc("Crow"));

			Assert.True(portrait.activeSelf);
			Assert.False(narrator.activeSelf);
		}

		[Fact]
		public void RandomSlotsGetDistinctNpcsOrStayEmpty()
		{
			var npcs = new[] { NewNpc("A"), NewNpc("B"), NewNpc("C"), NewNpc("D") };
			var list = ScriptableObject.CreateInstance<NPCDataList>();
			list.SetValue(npcs);
			var crowd = NewObject("Crowd");
			var slots = Enumerable.Range(0, 3).Select(i => NewObject("Slot" + i, crowd).AddComponent<CharacterSkinDataContainer>()).ToArray();
			var setter = crowd.AddComponent<NPCSkinRandomSetterFromList>();
			SerializedFields.Set(setter, "_list", list);
			SerializedFields.Set(setter, "_dataContainers", slots);
			// An empty probability of 0 means every slot gets a skin. Four NPCs fill three slots,
			// so three distinct skins show that no NPC is picked twice.
			SerializedFields.Set(setter, "_emptyProbability", 0f);
			crowd.SetActive(true);
			PlayerLoop.RunFrames(1);

			var skins = slots.Select(s => s.Value).ToArray();
			Assert.All(skins, s => Assert.Contains(npcs, n => ReferenceEquals(n.GetSkin(), s)));
			Assert.Equal(3, skins.Distinct().Count());

			var empty = NewObject("EmptyCrowd");
			var emptySlot = NewObject("Slot", empty).AddComponent<CharacterSkinDataContainer>();
			var emptySetter = empty.AddComponent<NPCSkinRandomSetterFromList>();
			SerializedFields.Set(emptySetter, "_list", list);
			SerializedFields.Set(emptySetter, "_dataContainers", new[] { emptySlot });
			// A probability of 1 leaves the slot empty.
			SerializedFields.Set(emptySetter, "_emptyProbability", 1f);
			empty.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.Null(emptySlot.Value);
		}
	}
}
