/*
 * Checks views that follow the speaker held by an NPCReactiveDataContainer: a TextMeshProUGUI name
 * label and a portrait's CharacterSkinDataContainer, both on child objects. It also checks
 * NPCSkinDataSetter, which puts a fixed NPC's skin on its object when it wakes. Objects are built
 * inactive so their fields are set first. Only root objects go to _objects for Dispose, and their
 * children are destroyed with them.
 */
using System.Collections.Generic;
using TMPro;
using Tools;
using Tools2D.NPC;
using Tools2D.NPC.Views;
using Tools2D.Skin;
using Tools2D.Skin.Views;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Tools2D
{
	public class NPCViewsTests : System.IDisposable
	{
		private readonly List<GameObject> _objects = new List<GameObject>();

		/// <summary>
		/// Children are not tracked, since destroying the parent destroys them.
		/// </summary>
		private GameObject NewObject(string name, GameObject parent = null)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(false);
			if (parent != null)
				gameObject.transform.SetParent(parent.transform, false);
			else
				_objects.Add(gameObject);
			return gameObject;
		}

		private static NPCData NewNpc(string name)
		{
			// Each NPC gets a lower-case key, a name from plain text and an empty skin. The tests
			// compare skins by reference through GetSkin.
			var npc = ScriptableObject.CreateInstance<NPCData>();
			SerializedFields.Set(npc, "_key", name.ToLowerInvariant());
			SerializedFields.Set(npc, "_npcName", GameText.FromText(name));
			SerializedFields.Set(npc, "_characterSkin", new CharacterSkin());
			return npc;
		}

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void NameLabelShowsTheCurrentSpeaker()
		{
			var dialogue = NewObject("Dialogue");
			var speaker = dialogue.AddComponent<NPCReactiveDataContainer>();
			var label = NewObject("SpeakerName", dialogue);
			var text = label.AddComponent<TextMeshProUGUI>();
			text.text = "placeholder";
			label.AddComponent<NPCNameTextView>();
			// With no speaker set yet, the label clears its placeholder to "" as soon as it is
			// active.
			dialogue.SetActive(true);
			label.SetActive(true);
			Assert.Equal("", text.text);

			speaker.SetValue(NewNpc("Tanuki"));
			Assert.Equal("Tanuki", text.text);

			// A null speaker blanks the name rather than keeping the last one.
			speaker.SetValue(null);
			Assert.Equal("", text.text);
		}

		[Fact]
		public void PortraitWearsTheCurrentSpeakersSkin()
		{
			var dialogue = NewObject("Dialogue");
			var speaker = dialogue.AddComponent<NPCReactiveDataContainer>();
			var portrait = NewObject("Portrait", dialogue);
			var skin = portrait.AddComponent<CharacterSkinDataContainer>();
			portrait.AddComponent<NPCSkinDataSetterFromReactiveData>();
			dialogue.SetActive(true);
			portrait.SetActive(true);
			var fox = NewNpc("Fox");

			speaker.SetValue(fox);
			Assert.Same(fox.GetSkin(), skin.Value);

			speaker.SetValue(null);
			Assert.Null(skin.Value);
		}

		[Fact]
		public void FixedNpcPutsItsSkinOnTheCharacterAtAwake()
		{
			var owl = NewNpc("Owl");
			var character = NewObject("Owl");
			var skin = character.AddComponent<CharacterSkinDataContainer>();
			SerializedFields.Set(character.AddComponent<NPCSkinDataSetter>(), "_npcData", owl);
			// Awake has not run while the object is inactive, so the skin is still empty.
			Assert.Null(skin.Value);

			character.SetActive(true);

			Assert.Same(owl.GetSkin(), skin.Value);
		}
	}
}
