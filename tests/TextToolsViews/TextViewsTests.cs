/*
 * Tests the views in TextTools.Views, found by name, on TMP texts built the way a scene holds
 * them. View creates an inactive object, adds a text with the placeholder "unset", adds the view
 * and sets its fields, and only then activates it. That way a view that reads its fields when it
 * wakes already sees them. Data-bound views are placed under the object that holds their
 * containers. Tests that change options use TempDataFolder and restore the shared values in
 * finally.
 */
using System;
using Tests.TextTools;
using Tests.Tools;
using TextTools;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.TextToolsViews
{
	public class TextViewsTests
	{
		private static Type ViewType(string name) => typeof(BasicText).Assembly.GetType("TextTools.Views." + name);

		// A text object with the view on it, its serialized fields set before it wakes, as a scene holds it.
		private static (TextMeshProUGUI text, Component view) View(string name, Transform parent = null,
			params (string field, object value)[] fields)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.SetParent(parent);
			var text = go.AddComponent<TextMeshProUGUI>();
			// The placeholder shows whether a view has written anything yet; the RandomTextSetter
			// test relies on it.
			text.text = "unset";
			var view = go.AddComponent(ViewType(name));
			foreach (var (field, value) in fields)
				SerializedFields.Set(view, field, value);
			go.SetActive(true);
			return (text, view);
		}

		[Fact]
		public void GameTextApplierShowsItsTextAndFollowsALanguageChange()
		{
			var dictionary = ScriptableObject.CreateInstance<GameTextDictionaryVariable>();
			SerializedFields.Set(dictionary, "_source", TestTextTable.Of("PLAY;Play"));
			// The dictionary is passed to the GameText so the test can swap its source, with
			// _dynamic on.
			var (text, _) = View("GameTextApplier", null, ("_gameText", new GameText("PLAY", dictionary)), ("_dynamic", true));

			Assert.Equal("Play", text.text);

			SerializedFields.Set(dictionary, "_source", TestTextTable.Of("PLAY;Jouer"));
			// After the source is replaced, the change reaches the view through MarkAsDirty.
			dictionary.MarkAsDirty();

			Assert.Equal("Jouer", text.text);

			text.gameObject.SetActive(false);
			SerializedFields.Set(dictionary, "_source", TestTextTable.Of("PLAY;Spielen"));
			dictionary.MarkAsDirty();
			// While the object is inactive the text keeps its old value, and enabling it again
			// picks up the latest language.
			Assert.Equal("Jouer", text.text);
			text.gameObject.SetActive(true);
			Assert.Equal("Spielen", text.text);
		}

		[Fact]
		public void DataBoundTextsShowTheirContainersValues()
		{
			var card = new GameObject("Card");
			var gameTextData = card.AddComponent<GameTextDataContainer>();
			var stringData = card.AddComponent<ReactiveStringDataContainer>();
			var (title, _) = View("SimpleGameTextView", card.transform);
			var (subtitle, _) = View("StringReactiveTextView", card.transform);
			// One frame lets the views start before the containers get values.
			PlayerLoop.RunFrames(1);

			gameTextData.SetValue(GameText.FromText("Kanji"));
			stringData.SetValue("Lesson 3");

			Assert.Equal("Kanji", title.text);
			Assert.Equal("Lesson 3", subtitle.text);

			gameTextData.SetValue(null);
			stringData.SetValue("Lesson 4");

			// A null GameText shows as empty text.
			Assert.Equal("", title.text);
			Assert.Equal("Lesson 4", subtitle.text);
		}

		[Fact]
		public void CreditsListShowsOneNamePerLineSortedAndSplitInColumns()
		{
			var names = ScriptableObject.CreateInstance<StringArrayDataHolder>();
			names.SetValue(new[] { "<b>Yuki</b>", "<b>Aiko</b>", "<b>Ren</b>", "<b>Mei</b>" });
			var plain = (TextFormatter)ScriptableObject.CreateInstance(typeof(BasicText).Assembly.GetType("TextTools.RemoveAllStylesTextFormatter"));
			var nl = Environment.NewLine;

			// The formatter strips the bold tags, and the default order sorts the names
			// alphabetically.
			var (all, _) = View("TextViewFromStringArray", null, ("_stringArray", names), ("_formatter", new Optional<TextFormatter>(plain)));
			var (secondColumn, _) = View("TextViewFromStringArray", null, ("_stringArray", names),
				("_columnIndex", new Optional<int>(1)), ("_nColumns", new Optional<int>(2)));
			var (asWritten, _) = View("TextViewFromStringArray", null, ("_stringArray", names), ("_alphabeticalOrder", false));
			PlayerLoop.RunFrames(1);

			// Every name, the last included, is followed by a newline.
			Assert.Equal("Aiko" + nl + "Mei" + nl + "Ren" + nl + "Yuki" + nl, all.text);
			Assert.Equal("<b>Mei</b>" + nl + "<b>Yuki</b>" + nl, secondColumn.text);
			// With alphabetical order off, the array's own order is kept.
			Assert.StartsWith("<b>Yuki</b>" + nl + "<b>Aiko</b>", asWritten.text);
		}

		[Fact]
		public void VersionAndFpsTextsShowTheBuildAndTheFrameRate()
		{
			// Application.version is shared static state, so it is restored in finally.
			var previous = Application.version;
			Application.version = "2.4.1";
			try
			{
				var (version, _) = View("BuildVersionTextView");
				Assert.Equal("Build Version: 2.4.1", version.text);
			}
			finally
			{
				Application.version = previous;
			}

			var (fps, _) = View("FPSView");
			PlayerLoop.RunFrames(1);
			// After one frame no full window has passed, so the view still shows 0.
			Assert.Equal("0", fps.text);
			PlayerLoop.RunFrames(30);
			// 30 frames a second; each quarter-second window counts whole frames (7 or 8), so 27 to 30.
			Assert.InRange(int.Parse(fps.text), 27, 30);
		}

		[Fact]
		public void RandomTextSetterPicksOneOfItsTextsEachPeriod()
		{
			var possible = new[] { "Tip: rest", "Tip: drink", "Tip: read" };
			var (text, _) = View("RandomTextSetter", null, ("_timePeriodSec", 0.5f), ("_possibleTexts", possible));

			// Ten frames, about a third of a second at 30 frames a second, fall short of the 0.5 s
			// period; eight more frames reach 0.6 s and pass it.
			PlayerLoop.RunFrames(10);
			Assert.Equal("unset", text.text);

			PlayerLoop.RunFrames(8);
			Assert.Contains(text.text, possible);

			var seen = new System.Collections.Generic.HashSet<string>();
			for (int i = 0; i < 40; i++)
			{
				// Fifteen frames are one period, so each reading can be a new pick; over 40
				// readings, seeing a single text throughout would be very unlikely.
				PlayerLoop.RunFrames(15);
				seen.Add(text.text);
			}
			Assert.True(seen.Count > 1);
			Assert.Subset(new System.Collections.Generic.HashSet<string>(possible), seen);
		}

		[Fact]
		public void TextSpeedTogglesWriteTheChosenSpeedOption()
		{
			using var folder = new TempDataFolder();
			TextSpeedOptions.Instance.TextSpeed.Value = (int)TextSpeedOptions.Speed.Medium;
			// Each toggle is set up inactive, so it has _speed when it wakes and reads the current
			// option.
			Toggle SpeedToggle(TextSpeedOptions.Speed speed)
			{
				var go = new GameObject(speed + "Toggle");
				go.SetActive(false);
				var toggle = go.AddComponent<Toggle>();
				var view = go.AddComponent(ViewType("TextSpeedOptionToggle"));
				SerializedFields.Set(view, "_speed", speed);
				go.SetActive(true);
				return toggle;
			}

			try
			{
				var slow = SpeedToggle(TextSpeedOptions.Speed.Slow);
				var medium = SpeedToggle(TextSpeedOptions.Speed.Medium);
				var fast = SpeedToggle(TextSpeedOptions.Speed.Fast);
				// Only the toggle matching the saved Medium speed starts on.
				Assert.Equal(new[] { false, true, false }, new[] { slow.isOn, medium.isOn, fast.isOn });

				fast.isOn = true;

				Assert.Equal((int)TextSpeedOptions.Speed.Fast, TextSpeedOptions.Instance.TextSpeed.Value);
				// Fast gives a multiplier of 3.
				Assert.Equal(3f, TextSpeedOptions.Instance.TextSpeedMultiplier);
				Assert.Equal(new[] { false, false, true }, new[] { slow.isOn, medium.isOn, fast.isOn });

				// Turning the chosen toggle off leaves the option unchanged, so the speed stays
				// Fast.
				fast.isOn = false;
				Assert.Equal((int)TextSpeedOptions.Speed.Fast, TextSpeedOptions.Instance.TextSpeed.Value);
			}
			finally
			{
				TextSpeedOptions.Instance.TextSpeed.Value = (int)TextSpeedOptions.Speed.Medium;
			}
		}
	}
}
