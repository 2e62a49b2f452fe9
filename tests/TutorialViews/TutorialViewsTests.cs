/*
 * Checks the tutorial's view components against a live TutorialScene. Each test builds GameObjects
 * carrying the view under test, wires its serialized fields and runs a frame so the view can
 * start. It then starts and advances tutorials through the scene's Manager and asserts on what
 * becomes visible, where it sits or what it shows. Views that depend on the step text share the
 * paged TMP text and TextTyper from Typer, and many assertions wait for typing through
 * TextScene.RunFramesUntil. Widgets that show and hide get a Content child from Content, and keyed
 * buttons come from NextStepButton, whose fixed 200 by 100 size feeds the arrow test's expected
 * coordinates.
 */
using System.Collections.Generic;
using Tests.TextTools;
using Tests.Tutorial;
using TextTools;
using TMPro;
using Tools;
using Tutorial;
using Tutorial.Views;
using UITools.Animation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.TutorialViews
{
	public class TutorialViewsTests
	{
		// The overlay's typer: a paged TMP text (20 characters a page) with its TextTyper, at full speed.
		private static TextTyper Typer(TutorialScene scene)
		{
			TextSpeedOptions.Instance.TextSpeed.Value = (int)TextSpeedOptions.Speed.Fast;
			var text = TextScene.PagedText("StepText");
			scene.Track(text.gameObject);
			return text.gameObject.AddComponent<TextTyper>();
		}

		/// <summary>
		/// Creates a RectTransform child named Content and stores it in the widget's
		/// WidgetWithContent _content field, so widget must already carry a component deriving from
		/// WidgetWithContent; every caller adds its view before calling this.
		/// </summary>
		private static GameObject Content(GameObject widget)
		{
			var content = new GameObject("Content", typeof(RectTransform));
			content.transform.SetParent(widget.transform, false);
			SerializedFields.Set(widget.GetComponent<global::UITools.WidgetWithContent>(), "_content", content);
			return content;
		}

		/// <summary>
		/// Builds a Button with a TutorialNextStepButton for key, placed at position with a 200 by
		/// 100 size.
		/// </summary>
		private static TutorialNextStepButton NextStepButton(TutorialScene scene, string key, Vector3 position, Transform parent = null)
		{
			var go = scene.NewObject("Button " + key);
			if (parent != null)
				go.transform.SetParent(parent, false);
			go.AddComponent<Button>();
			var button = go.AddComponent<TutorialNextStepButton>();
			SerializedFields.Set(button, "_key", TutorialScene.Key(key));
			go.transform.position = position;
			((RectTransform)go.transform).sizeDelta = new Vector2(200f, 100f);
			return button;
		}

		[Fact]
		public void NextStepButtonAdvancesOnlyTheStepThatWaitsForItsKey()
		{
			using var scene = new TutorialScene();
			var map = NextStepButton(scene, "map", Vector3.zero);
			var shop = NextStepButton(scene, "shop", Vector3.zero);
			var last = TutorialScene.Step("Then the shop", TutorialScene.Key("shop"));
			scene.Manager.StartTutorial(TutorialScene.Tutorial("buttons", TutorialScene.Step("Open the map", TutorialScene.Key("map")), last));
			PlayerLoop.RunFrames(1);

			// The first step waits for 'map', so a 'shop' click is ignored and the step text is
			// unchanged.
			shop.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("Open the map", (string)scene.Manager.CurrentTutorialStep.Value.Text);
			map.GetComponent<Button>().onClick.Invoke();
			Assert.Same(last, scene.Manager.CurrentTutorialStep.Value);
			// Clicking 'map' again on the 'shop' step has no effect; only the matching key
			// advances, and on the last step it ends the tutorial.
			map.GetComponent<Button>().onClick.Invoke();
			Assert.Same(last, scene.Manager.CurrentTutorialStep.Value);
			shop.GetComponent<Button>().onClick.Invoke();
			Assert.Null(scene.Manager.CurrentTutorial.Value);
		}

		[Fact]
		public void PanelShowsWhileATutorialRunsAndHidesAfterItsCloseAnimation()
		{
			using var scene = new TutorialScene();
			var panel = scene.NewObject("Panel");
			var view = panel.AddComponent<TutorialPanelView>();
			var content = Content(panel);
			var animator = content.AddComponent<ScaleAnimator>();
			SerializedFields.Set(view, "_closeAnimators", new BasicReversedAnimator[] { animator });
			PlayerLoop.RunFrames(1);
			// Before any tutorial runs, the panel's content is hidden.
			Assert.False(content.activeSelf);

			var tutorial = TutorialScene.Tutorial("panel", TutorialScene.Step("Hello"));
			scene.Manager.StartTutorial(tutorial);
			Assert.True(content.activeSelf);

			// The single step ends the tutorial, but the content stays up while the
			// ScaleAnimator's close animation plays, and it hides within 60 frames.
			scene.Manager.GoToNextStep();
			Assert.True(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => !content.activeSelf, 60));
		}

		[Fact]
		public void PositionerMovesThePanelToTheStepsBoxPosition()
		{
			using var scene = new TutorialScene();
			var panel = scene.NewObject("Panel");
			var positioner = panel.AddComponent<TutorialPanelPositioner>();
			SerializedFields.Set(positioner, "_padding", 40f);
			// With no animators, the assertions can read the rect right after each step change.
			SerializedFields.Set(positioner, "_animators", new BasicReversedAnimator[0]);
			var rect = (RectTransform)panel.transform;
			PlayerLoop.RunFrames(1);

			scene.Manager.StartTutorial(TutorialScene.Tutorial("positions",
				TutorialScene.Step("Up", box: TutorialStep.Position.Upper),
				TutorialScene.Step("Middle", box: TutorialStep.Position.Center),
				TutorialScene.Step("Down", box: TutorialStep.Position.Lower)));

			// Upper box: top anchor and pivot, moved down by the 40 padding to y −40. Centre box:
			// middle anchor at y 0. Lower box: bottom anchor, moved up by 40.
			Assert.Equal(1f, rect.anchorMin.y);
			Assert.Equal(1f, rect.pivot.y);
			Assert.Equal(new Vector2(0f, -40f), rect.anchoredPosition);
			scene.Manager.GoToNextStep();
			Assert.Equal(0.5f, rect.anchorMax.y);
			Assert.Equal(Vector2.zero, rect.anchoredPosition);
			scene.Manager.GoToNextStep();
			Assert.Equal(0f, rect.anchorMin.y);
			Assert.Equal(new Vector2(0f, 40f), rect.anchoredPosition);
		}

		[Fact]
		public void TextViewTypesTheStepTextAndClearsItAfterTheTutorial()
		{
			using var scene = new TutorialScene();
			var typer = Typer(scene);
			typer.gameObject.AddComponent<TutorialStepTextView>();
			PlayerLoop.RunFrames(1);

			scene.Manager.StartTutorial(TutorialScene.Tutorial("text", TutorialScene.Step("Tap here")));

			// The whole step text must finish typing before the shown text is compared.
			Assert.True(TextScene.RunFramesUntil(() => typer.IsFullyTyped));
			Assert.Equal("Taphere", TextScene.Shown(typer.Text));
			// Once the tutorial ends, the text view clears the typer's text.
			scene.Manager.GoToNextStep();
			Assert.Equal("", TextScene.Shown(typer.Text));
		}

		[Fact]
		public void CharacterImageShowsTheSpriteOfASpriteCharacterOnly()
		{
			using var scene = new TutorialScene();
			var image = scene.NewObject("Character").AddComponent<Image>();
			image.gameObject.AddComponent<TutorialStepCharacterImageView>();
			PlayerLoop.RunFrames(1);
			// The sprite is only compared by reference, so a 1 by 1 sprite is enough.
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var character = ScriptableObject.CreateInstance<SpriteBasedTutorialCharacter>();
			SerializedFields.Set(character, "_image", sprite);
			var withCharacter = TutorialScene.Step("Hi, I am Ada");
			SerializedFields.Set(withCharacter, "_character", character);

			// Only the first step has a character; the second, narration step has none, which
			// turns the image off.
			scene.Manager.StartTutorial(TutorialScene.Tutorial("character", withCharacter, TutorialScene.Step("Narration")));

			Assert.True(image.enabled);
			Assert.Same(sprite, image.sprite);
			scene.Manager.GoToNextStep();
			Assert.False(image.enabled);
		}

		[Fact]
		public void DefaultNextButtonShowsOnceTheTextIsTypedForStepsWithTheDefaultKey()
		{
			using var scene = new TutorialScene();
			var typer = Typer(scene);
			typer.gameObject.AddComponent<TutorialStepTextView>();
			var displayerObject = scene.NewObject("DefaultNext");
			var displayer = displayerObject.AddComponent<TutorialDefaultNextStepButtonDisplayer>();
			var content = Content(displayerObject);
			// The blocker starts inactive, so the asserts show the displayer itself turning it on.
			var blocker = scene.NewObject("Blocker", false);
			SerializedFields.Set(displayer, "_typer", typer);
			SerializedFields.Set(displayer, "_defaultButtonKey", TutorialScene.Key("next"));
			SerializedFields.Set(displayer, "_raycastBlocker", blocker);
			PlayerLoop.RunFrames(1);

			scene.Manager.StartTutorial(TutorialScene.Tutorial("default",
				TutorialScene.Step("Welcome", TutorialScene.Key("next")),
				TutorialScene.Step("Open the map", TutorialScene.Key("map"))));

			// On a step with the default 'next' key the blocker goes up at once, while the button
			// content waits until typing is done.
			Assert.True(blocker.activeSelf);
			Assert.False(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => content.activeSelf));
			Assert.True(blocker.activeSelf);

			// On the 'map' step the default button content never shows, and once typing ends the
			// blocker goes off too.
			scene.Manager.GoToNextStep();
			Assert.False(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => typer.IsFullyTyped));
			Assert.False(content.activeSelf);
			Assert.False(blocker.activeSelf);
		}

		[Fact]
		public void ArrowPointsAtTheButtonToPressOnceTheTextIsTyped()
		{
			using var scene = new TutorialScene();
			var typer = Typer(scene);
			typer.gameObject.AddComponent<TutorialStepTextView>();
			// A button centred at (400, 500) with the helper's 200 by 100 size has edges at x 300
			// to 500 and y 450 to 550.
			NextStepButton(scene, "map", new Vector3(400f, 500f, 0f));
			var arrow = (RectTransform)scene.NewObject("Arrow").transform;
			var displayer = scene.NewObject("ArrowDisplayer").AddComponent<TutorialArrowDisplayer>();
			SerializedFields.Set(displayer, "_arrowTransform", arrow);
			SerializedFields.Set(displayer, "_textTyper", typer);
			SerializedFields.Set(displayer, "_defaultButtonKey", TutorialScene.Key("next"));
			PlayerLoop.RunFrames(1);
			Assert.False(arrow.gameObject.activeSelf);

			var above = TutorialScene.Step("Open the map", TutorialScene.Key("map"), TutorialStep.Position.Upper);
			// The first step asks for the arrow at the button's left side; the second step leaves
			// this setting unset.
			SerializedFields.Set(above, "_arrowHorizontalPosition", new Optional<TutorialStep.HorizontalPosition>(TutorialStep.HorizontalPosition.Left));
			scene.Manager.StartTutorial(TutorialScene.Tutorial("arrow",
				above,
				TutorialScene.Step("Map again", TutorialScene.Key("map"), TutorialStep.Position.Lower)));
			// The arrow stays hidden until the step text is fully typed.
			Assert.False(arrow.gameObject.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => arrow.gameObject.activeSelf));

			// Above the button (centre y 500, height 100) by 30, inset 30 from its left edge, pointing down.
			Assert.Equal(new Vector3(330f, 580f, 0f), arrow.position);
			Assert.Equal(180f, arrow.eulerAngles.z, 3);

			scene.Manager.GoToNextStep();
			Assert.False(arrow.gameObject.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => arrow.gameObject.activeSelf));
			// Lower box with no horizontal setting: centred on x 400 and 30 below the bottom edge
			// (450 − 30 = 420), unrotated, unlike the 180° of the first step.
			Assert.Equal(new Vector3(400f, 420f, 0f), arrow.position);
			Assert.Equal(0f, arrow.eulerAngles.z, 3);
		}

		[Fact]
		public void HighlighterFramesTheStepsElementWithFourPanels()
		{
			using var scene = new TutorialScene();
			var overlay = scene.NewObject("Highlighter");
			((RectTransform)overlay.transform).sizeDelta = new Vector2(1080f, 1920f);
			// The overlay spans x 0 to 1080 and y 0 to 1920 around its centre (540, 960).
			overlay.transform.position = new Vector3(540f, 960f, 0f);
			var view = overlay.AddComponent<TutorialHighlighterView>();
			var content = Content(overlay);
			var panels = new Dictionary<string, RectTransform>();
			foreach (var side in new[] { "left", "right", "top", "bottom" })
			{
				panels[side] = (RectTransform)scene.NewObject(side).transform;
				SerializedFields.Set(view, "_" + side, panels[side]);
			}
			var list = scene.NewObject("List");
			// The extra child comes first, putting the highlighted item at sibling index 1, the
			// index later given to the step.
			scene.NewObject("Other item").transform.SetParent(list.transform, false);
			var item = scene.NewObject("Item");
			item.transform.SetParent(list.transform, false);
			item.transform.position = new Vector3(440f, 960f, 0f);
			((RectTransform)item.transform).sizeDelta = new Vector2(200f, 100f);
			var element = item.AddComponent<TutorialHighlightedElement>();
			SerializedFields.Set(element, "_key", TutorialScene.Key("inventory"));
			PlayerLoop.RunFrames(1);

			var step = TutorialScene.Step("Your items");
			SerializedFields.Set(step, "_highlightedElementKey", new Optional<StringDataHolder>(TutorialScene.Key("inventory")));
			SerializedFields.Set(step, "_hilightedElementIndex", new Optional<int>(1));
			scene.Manager.StartTutorial(TutorialScene.Tutorial("highlight", step, TutorialScene.Step("Done")));
			// Two frames after the start the highlighter is still hidden; it shows by two frames
			// later.
			PlayerLoop.RunFrames(2);
			Assert.False(content.activeSelf);
			PlayerLoop.RunFrames(2);

			Assert.True(content.activeSelf);
			// The expected sizes match a 10-unit margin around the item: left 340 − 10 = 330,
			// right 1080 − 550 = 530, top and bottom 200 + 20 = 220 wide and 1920 − 1020 = 900 or
			// 900 − 0 = 900 tall, with the top panel centred on the item at x 440.
			Assert.Equal(330f, panels["left"].sizeDelta.x);
			Assert.Equal(530f, panels["right"].sizeDelta.x);
			Assert.Equal(new Vector2(220f, 900f), panels["top"].sizeDelta);
			Assert.Equal(new Vector2(220f, 900f), panels["bottom"].sizeDelta);
			Assert.Equal(440f, panels["top"].position.x);

			scene.Manager.GoToNextStep();
			// After the tutorial ends, the highlight content hides within four frames.
			PlayerLoop.RunFrames(4);
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void ScrollIsBlockedWhileATutorialRuns()
		{
			using var scene = new TutorialScene();
			var list = scene.NewObject("List");
			var scroll = list.AddComponent<ScrollRect>();
			// The preventer goes on the same object as the ScrollRect, which starts enabled.
			TutorialScene.AddPartComponent(list, "Tutorial.Views.ScrollPreventerDuringTutorial");
			Assert.True(scroll.enabled);

			scene.Manager.StartTutorial(TutorialScene.Tutorial("scroll", TutorialScene.Step("Wait")));
			Assert.False(scroll.enabled);
			scene.Manager.GoToNextStep();
			Assert.True(scroll.enabled);
		}

		[Fact]
		public void TypingFinisherShowsWhileTheStepTextIsTyping()
		{
			using var scene = new TutorialScene();
			var typer = Typer(scene);
			typer.gameObject.AddComponent<TutorialStepTextView>();
			var finisherObject = scene.NewObject("Finisher");
			var finisher = finisherObject.AddComponent<TutorialTextTypingFinisherDisplayer>();
			var content = Content(finisherObject);
			SerializedFields.Set(finisher, "_typer", typer);
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);

			scene.Manager.StartTutorial(TutorialScene.Tutorial("finisher", TutorialScene.Step("A long sentence")));
			// The finisher's content shows as soon as typing starts and hides once the typer is
			// fully typed.
			Assert.True(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => typer.IsFullyTyped));
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void NextStepIndicatorShowsOnPagesBeforeTheLastAndOnDefaultSteps()
		{
			using var scene = new TutorialScene();
			var root = scene.NewObject("Indicator");
			var typer = Typer(scene);
			typer.transform.SetParent(root.transform, false);
			typer.gameObject.AddComponent<TutorialStepTextView>();
			var indicator = root.AddComponent<TutorialNextStepIndicatorView>();
			var content = Content(root);
			SerializedFields.Set(indicator, "_defaultNextStepButtonKey", TutorialScene.Key("next"));
			PlayerLoop.RunFrames(1);

			// The 39-character text needs more than one 20-character page, and the step's 'map'
			// key is not the default 'next' key.
			scene.Manager.StartTutorial(TutorialScene.Tutorial("indicator",
				TutorialScene.Step("One two three four five six seven eight", TutorialScene.Key("map"))));
			// The indicator shows while a page before the last one is displayed.
			Assert.True(TextScene.RunFramesUntil(() => content.activeSelf));
			Assert.False(typer.IsLastPage);

			// Moving to the last page hides it, and it stays hidden after typing stops because
			// this step does not use the default key.
			typer.FinishTypeOrGoToNextPage();
			Assert.False(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => !typer.IsTyping));
			Assert.True(typer.IsLastPage);
			Assert.False(content.activeSelf);
		}
	}
}
