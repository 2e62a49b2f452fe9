/*
 * Tests how InteractionButtonDisplayView and InteractionButton show the interactor's current
 * target. ButtonScene builds the widget hierarchy once. Each test then sets a target on the shared
 * reactive variable and checks the content, picture, background colour and NPC portrait straight
 * away, without running more frames.
 */
using RPG2D;
using RPG2D.Views;
using Tests.Tools2DInteraction;
using Tools;
using Tools2D.Interaction;
using Tools2D.NPC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.RPG2DViews
{
	public class InteractionButtonTests
	{
		/// <summary>The interact button as the UI holds it: a widget whose content is the button, with the target picture, background and NPC portrait.</summary>
		private sealed class ButtonScene : System.IDisposable
		{
			/// <summary>
			/// This is the variable the view follows. The tests change the shown target only
			/// through SetTarget on it.
			/// </summary>
			public readonly InteractorTargetReactiveVariable Target = ScriptableObject.CreateInstance<InteractorTargetReactiveVariable>();
			public readonly GameObject Root = new GameObject("InteractionWidget");
			public readonly GameObject Content;
			public readonly Image Picture;
			public readonly Image Background;
			public readonly NPCReactiveDataContainer Portrait;

			public ButtonScene()
			{
				// The root stays inactive while its parts are added and wired. One frame after
				// activation lets them start before any target is set.
				Root.SetActive(false);
				Content = Child(Root, "Content");
				Picture = Child(Content, "Picture").AddComponent<Image>();
				Background = Child(Content, "Background").AddComponent<Image>();
				Portrait = Child(Content, "Portrait").AddComponent<NPCReactiveDataContainer>();
				Content.AddComponent<Button>();
				var button = Content.AddComponent<InteractionButton>();
				SerializedFields.Set(button, "_interactibleImage", Picture);
				SerializedFields.Set(button, "_backgroundImage", Background);
				SerializedFields.Set(button, "_npcData", Portrait);
				var view = Root.AddComponent<InteractionButtonDisplayView>();
				SerializedFields.Set(view, "_content", Content);
				SerializedFields.Set(view, "_currentTarget", Target);
				SerializedFields.Set(view, "_interactionButton", button);
				Root.SetActive(true);
				PlayerLoop.RunFrames(1);
			}

			private static GameObject Child(GameObject parent, string name)
			{
				// Each child is created with a RectTransform. SetParent with false keeps the
				// child's local values instead of its world position.
				var go = new GameObject(name, typeof(RectTransform));
				go.transform.SetParent(parent.transform, false);
				return go;
			}

			/// <summary>
			/// Destroying the root also removes every child made by Child. The Target asset is not
			/// touched.
			/// </summary>
			public void Dispose() => Object.Destroy(Root);
		}

		[Fact]
		public void TheButtonShowsTheTargetsPictureAndColourAndHidesWithoutTarget()
		{
			using var scene = new ButtonScene();
			// With no target set yet, the content starts hidden.
			Assert.False(scene.Content.activeSelf);

			var chest = new GameObject("Chest").AddComponent<TestInteractable>();
			// The sprite is used only for the Assert.Same identity check on the picture.
			chest.Sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			chest.Tint = Color.green;
			scene.Target.SetTarget(null, chest);

			Assert.True(scene.Content.activeSelf);
			Assert.True(scene.Picture.enabled);
			Assert.Same(chest.Sprite, scene.Picture.sprite);
			Assert.Equal(Color.green, scene.Background.color);
			// A target that is not an NPC leaves the portrait object inactive.
			Assert.False(scene.Portrait.gameObject.activeSelf);

			// Clearing the target hides the whole content again.
			scene.Target.SetTarget(null, null);
			Assert.False(scene.Content.activeSelf);
			Object.Destroy(chest.gameObject);
		}

		[Fact]
		public void AnNPCTargetShowsItsPortraitInsteadOfAPicture()
		{
			using var scene = new ButtonScene();
			var npc = ScriptableObject.CreateInstance<NPCData>();
			var talker = new GameObject("Baker");
			var interactable = talker.AddComponent<NPCInteractable>();
			SerializedFields.Set(interactable, "_npcData", npc);
			// The interaction colour is a GameColor asset whose private colour is set directly.
			// The background is expected to take that yellow.
			var tint = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(tint, "_color", Color.yellow);
			SerializedFields.Set(interactable, "_interactionColor", tint);

			scene.Target.SetTarget(null, interactable);

			Assert.True(scene.Content.activeSelf);
			// For an NPC, the picture is disabled and the portrait is shown holding the same
			// NPCData instance.
			Assert.False(scene.Picture.enabled);
			Assert.True(scene.Portrait.gameObject.activeSelf);
			Assert.Same(npc, scene.Portrait.Value);
			Assert.Equal(Color.yellow, scene.Background.color);
			Object.Destroy(talker);
		}
	}
}
