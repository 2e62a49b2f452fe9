/*
 * Checks that views under a ModelContainer show the model of their nearest container, through the
 * interfaces that model implements, and follow each new model set there. Each test builds a card
 * with NewCard, sets a model, then runs one frame so the components start and subscribe. It then
 * asserts on the Unity components the views write: texts, image, colour, alpha and active flags.
 * Later SetValue calls are asserted with no frame in between, so the tests expect changes to apply
 * at once once views are subscribed. Every test destroys its root and runs one more frame, so no
 * objects carry over to the next test.
 */
using System;
using MVVM.Interfaces;
using MVVM.Views;
using TMPro;
using Tools;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.MVVM
{
	/// <summary>
	/// Each Fact builds its own card hierarchy and destroys it at the end, so the tests share no
	/// scene objects.
	/// </summary>
	public class MVVMTests
	{
		/// <summary>A view-model as 081 and 068 write them: one read-only property per interface.</summary>
		private sealed class CardModel : IName, ITitle, IDescription, IScoreText, IImage, IBackgroundColor,
			IDisplayIndicator, IOpacity, IClickAction
		{
			/// <summary>
			/// Settable properties let tests build models with object initialisers and change one
			/// field, such as Description, before setting the model.
			/// </summary>
			public string Name { get; set; }
			public string Title { get; set; }
			public string Description { get; set; }
			public string ScoreText { get; set; }
			public Sprite Image { get; set; }
			public Color BackgroundColor { get; set; }
			public bool DisplayIndicator { get; set; }
			public float Opacity { get; set; }
			public UnityAction ClickAction { get; set; }
		}

		/// <summary>What a card prefab holds: a ModelContainer on the root and one view per field below it.</summary>
		private sealed class Card
		{
			/// <summary>
			/// Holds the Unity components the views write to, so assertions read results rather
			/// than the views themselves.
			/// </summary>
			public GameObject Root;
			public ModelContainer Container;
			public TMP_Text Name, Title, Description, Score;
			public Image Image, Background;
			public CanvasGroup Group;
			public GameObject Indicator, Content;
		}

		// Most views are internal to the game: a prefab names them, as here by their type name.
		private static Type ViewType(string name) => typeof(ImageView).Assembly.GetType("MVVM.Views." + name);

		/// <summary>
		/// SetParent with worldPositionStays false keeps the child's default local transform
		/// instead of recomputing it against the parent.
		/// </summary>
		private static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// The text component and the named view share one object. _disableIfEmpty is private, so
		/// it is set by reflection as the inspector would set it. The text is returned because the
		/// tests assert on it.
		/// </summary>
		private static TMP_Text TextView(GameObject parent, string view, bool disableIfEmpty = false)
		{
			var go = Child(parent, view);
			var text = go.AddComponent<TextMeshProUGUI>();
			var component = go.AddComponent(ViewType(view));
			SerializedFields.Set(component, "_disableIfEmpty", disableIfEmpty);
			return text;
		}

		/// <summary>
		/// Indicator and Content carry only their views, so their activeSelf shows each view's
		/// decision. Opacity goes on the root beside the CanvasGroup it drives. Only the
		/// description gets hideEmptyDescription.
		/// </summary>
		private static Card NewCard(bool hideEmptyDescription = false)
		{
			var root = new GameObject("Card");
			var card = new Card { Root = root, Container = root.AddComponent<ModelContainer>() };
			card.Name = TextView(root, "NameTextView");
			card.Title = TextView(root, "TitleTextView");
			card.Description = TextView(root, "DescriptionTextView", hideEmptyDescription);
			card.Score = TextView(root, "ScoreTextView");
			var image = Child(root, "Icon");
			card.Image = image.AddComponent<Image>();
			image.AddComponent<ImageView>();
			var background = Child(root, "Background");
			card.Background = background.AddComponent<Image>();
			background.AddComponent(ViewType("BackgroundColorView"));
			card.Group = root.AddComponent<CanvasGroup>();
			root.AddComponent(ViewType("OpacityView"));
			card.Indicator = Child(root, "Indicator");
			card.Indicator.AddComponent(ViewType("DisplayIndicatorView"));
			card.Content = Child(root, "Content");
			card.Content.AddComponent(ViewType("DisplayView"));
			return card;
		}

		/// <summary>
		/// A 4×4 sprite with a centred pivot; tests compare it by reference with Assert.Same.
		/// </summary>
		private static Sprite NewSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

		/// <summary>
		/// Every field gets a non-default value so each view's output can be told apart from its
		/// empty state; the sprite is a parameter so tests can pass null.
		/// </summary>
		private static CardModel Knight(Sprite sprite) => new CardModel
		{
			Name = "Knight",
			Title = "Sir",
			Description = "Guards the gate",
			ScoreText = "120",
			Image = sprite,
			BackgroundColor = new Color(0.2f, 0.4f, 0.6f, 1f),
			DisplayIndicator = true,
			Opacity = 0.5f
		};

		[Fact]
		public void ViewsShowTheClosestModelAndFollowItsChanges()
		{
			var card = NewCard();
			var sprite = NewSprite();
			card.Container.SetValue(Knight(sprite));
			// The model is set before this frame, so the views are expected to read the current
			// value when they subscribe, not only later changes.
			PlayerLoop.RunFrames(1);

			Assert.Equal("Knight", card.Name.text);
			Assert.Equal("Sir", card.Title.text);
			Assert.Equal("Guards the gate", card.Description.text);
			Assert.Equal("120", card.Score.text);
			Assert.Same(sprite, card.Image.sprite);
			Assert.True(card.Image.enabled);
			Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), card.Background.color);
			Assert.Equal(0.5f, card.Group.alpha);
			Assert.True(card.Indicator.activeSelf);
			Assert.True(card.Content.activeSelf);

			// The second model covers the empty cases. A null Title is expected to show as "" and
			// a null Image to disable the Image component.
			card.Container.SetValue(new CardModel
			{
				Name = "Archer", Title = null, Description = "", ScoreText = "75", Image = null,
				BackgroundColor = Color.red, DisplayIndicator = false, Opacity = 1f
			});

			Assert.Equal("Archer", card.Name.text);
			Assert.Equal("", card.Title.text);
			Assert.Equal("75", card.Score.text);
			Assert.False(card.Image.enabled);
			Assert.Equal(Color.red, card.Background.color);
			Assert.Equal(1f, card.Group.alpha);
			Assert.False(card.Indicator.activeSelf);
			// Destroy takes effect at the end of the frame, so one frame is run to finish it.
			Object.Destroy(card.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void NoModelClearsTextsHidesSwitchesAndResetsColourAndAlpha()
		{
			var card = NewCard();
			card.Container.SetValue(Knight(NewSprite()));
			PlayerLoop.RunFrames(1);

			// A null model is the no-model case: texts clear, switches hide, and colour and alpha
			// return to white and 1.
			card.Container.SetValue(null);

			Assert.Equal("", card.Name.text);
			Assert.Equal("", card.Score.text);
			Assert.False(card.Image.enabled);
			Assert.Equal(Color.white, card.Background.color);
			Assert.Equal(1f, card.Group.alpha);
			Assert.False(card.Indicator.activeSelf);
			Assert.False(card.Content.activeSelf);

			// A model set again brings the hidden objects back: their subscriptions outlive the hiding.
			card.Container.SetValue(Knight(null));
			Assert.True(card.Indicator.activeSelf);
			Assert.True(card.Content.activeSelf);
			Assert.Equal("Knight", card.Name.text);
			Object.Destroy(card.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ModelOfAnotherTypeCountsAsNoModelForTypedViews()
		{
			var card = NewCard();
			// A string implements none of the card interfaces.
			card.Container.SetValue("not a card");
			PlayerLoop.RunFrames(1);

			Assert.Equal("", card.Name.text);
			Assert.False(card.Indicator.activeSelf);
			// The untyped DisplayView shows for any model.
			Assert.True(card.Content.activeSelf);
			Object.Destroy(card.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void TextViewSetToDisableIfEmptyHidesOnEmptyText()
		{
			var card = NewCard(hideEmptyDescription: true);
			card.Container.SetValue(Knight(null));
			PlayerLoop.RunFrames(1);
			// A non-empty description keeps the text object active.
			Assert.True(card.Description.gameObject.activeSelf);

			var model = Knight(null);
			model.Description = "";
			card.Container.SetValue(model);

			// The empty description deactivates the whole object, not just its text.
			Assert.False(card.Description.gameObject.activeSelf);

			card.Container.SetValue(Knight(null));
			// The view still receives the new model while its object is inactive, so a non-empty
			// description brings it back.
			Assert.True(card.Description.gameObject.activeSelf);
			Assert.Equal("Guards the gate", card.Description.text);
			Object.Destroy(card.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ViewsListenToTheNearestContainer()
		{
			var outer = NewCard();
			// This inner container sits below the outer root, so innerName has two container
			// ancestors.
			var inner = Child(outer.Root, "Inner");
			var innerContainer = inner.AddComponent<ModelContainer>();
			var innerName = TextView(inner, "NameTextView");
			outer.Container.SetValue(Knight(null));
			innerContainer.SetValue(new CardModel { Name = "Squire" });
			PlayerLoop.RunFrames(1);

			// Each text view shows the nearest container's model, so "Squire" is not replaced by
			// the outer "Knight".
			Assert.Equal("Knight", outer.Name.text);
			Assert.Equal("Squire", innerName.text);
			Object.Destroy(outer.Root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ClickActionButtonRunsTheModelActionReadAtClickTime()
		{
			var card = NewCard();
			var buttonObject = Child(card.Root, "Button");
			var button = buttonObject.AddComponent<Button>();
			buttonObject.AddComponent<ClickActionButton>();
			// This frame runs before any model exists, so the button starts while the container is
			// empty.
			PlayerLoop.RunFrames(1);
			var clicked = "";
			card.Container.SetValue(new CardModel { ClickAction = () => clicked += "first;" });
			button.onClick.Invoke();
			card.Container.SetValue(new CardModel { ClickAction = () => clicked += "second;" });
			// The second click runs the second action, so the action is read from the current
			// model at each click rather than fixed once.
			button.onClick.Invoke();

			Assert.Equal("first;second;", clicked);

			// A string has no IClickAction, so the click runs nothing and clicked stays unchanged.
			card.Container.SetValue("no action");
			button.onClick.Invoke();
			Assert.Equal("first;second;", clicked);
			Object.Destroy(card.Root);
			PlayerLoop.RunFrames(1);
		}
	}
}
