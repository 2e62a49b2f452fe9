/*
 * Builds small object trees by hand and checks that the Japanese display components react to data
 * changes. Kana text and romaji follow a kana container, and a kanji title shows only for kanji.
 * An audio button plays the clip for the current kana, an option and its toggle stay in step, and
 * a furigana debug text is formatted. Each test adds components in an order that lets them find
 * their neighbours when they wake and asserts right after each change. It then destroys its root
 * and runs one frame so Unity's deferred destruction completes before the next test.
 */
using Japanese;
using Japanese.View;
using TMPro;
using Tests.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.JapaneseView
{
	public class JapaneseViewTests
	{
		/// <summary>
		/// Looks the view type up by full name in the assembly that holds KanaTextView. The true
		/// argument makes a missing name throw instead of returning null, so a renamed type fails
		/// the test at once.
		/// </summary>
		private static System.Type ViewType(string name) => typeof(KanaTextView).Assembly.GetType("Japanese.View." + name, true);

		/// <summary>
		/// A root holding only the kana data; views parented under it are expected to show the
		/// value set on this container.
		/// </summary>
		private static (GameObject root, KanaDataContainer data) NewKanaScene()
		{
			var root = new GameObject("Kana");
			var data = root.AddComponent<KanaDataContainer>();
			return (root, data);
		}

		/// <summary>
		/// The text component is added before T, so when T is added to this active object and wakes
		/// at once, the text it drives is already there. Parenting comes first for the same reason,
		/// since T is expected to show the data set on the parent's container.
		/// </summary>
		private static TMP_Text AddText<T>(GameObject parent) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent.transform);
			var text = go.AddComponent<TextMeshProUGUI>();
			go.AddComponent<T>();
			return text;
		}

		[Fact]
		public void CurrentKanaAndItsRomajiAreShown()
		{
			var (root, data) = NewKanaScene();
			var kanaText = AddText<KanaTextView>(root);
			var romajiText = AddText<KanaRomanjiView>(root);
			// One frame lets any start-time setup run; with no kana set yet, both texts stay
			// empty.
			PlayerLoop.RunFrames(1);
			Assert.Equal("", kanaText.text);
			Assert.Equal("", romajiText.text);

			// No frame is run after SetValue, so both views are expected to update during the call
			// itself. The two-character kana maps to three-letter romaji.
			data.SetValue(new Kana("しゃ"));
			Assert.Equal("しゃ", kanaText.text);
			Assert.Equal("sha", romajiText.text);

			Object.Destroy(root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void KanjiTitleIsShownOnlyForKanji()
		{
			var root = new GameObject("Character");
			var data = root.AddComponent<JapaneseCharacterDataContainer>();
			var content = new GameObject("Content");
			var titleGo = new GameObject("Title");
			titleGo.transform.SetParent(content.transform);
			var title = titleGo.AddComponent<TextMeshProUGUI>();
			var viewGo = new GameObject("KanjiTitle");
			// Kept inactive until both serialized fields are set, so the view's wake-up code sees
			// them; on activation with no kanji in the container, the content is hidden.
			viewGo.SetActive(false);
			viewGo.transform.SetParent(root.transform);
			content.transform.SetParent(viewGo.transform);
			var view = viewGo.AddComponent<KanjiStrokeTitleView>();
			SerializedFields.Set(view, "_content", content);
			SerializedFields.Set(view, "_title", (TMP_Text)title);
			viewGo.SetActive(true);
			Assert.False(content.activeSelf);

			data.SetValue(new Kanji('水'));
			Assert.True(content.activeSelf);
			Assert.Equal("水", title.text);

			// Switching from a kanji to a kana hides the content again.
			data.SetValue(new Kana("み"));
			Assert.False(content.activeSelf);

			Object.Destroy(root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void AudioButtonPlaysTheKanaSound()
		{
			// 4410 samples at 44100 Hz on one channel is a 0.1 s clip; only its identity matters
			// here.
			var clip = AudioClip.Create("mi", 4410, 1, 44100, false);
			Resources.Register("Audio/Kana/mi", clip);
			var (root, data) = NewKanaScene();
			var source = root.AddComponent<AudioSource>();
			var buttonGo = new GameObject("Play");
			buttonGo.transform.SetParent(root.transform);
			var button = buttonGo.AddComponent<Button>();
			buttonGo.AddComponent<KanaAudioButton>();
			PlayerLoop.RunFrames(1);

			// The katakana ミ is expected to reach the clip registered under Audio/Kana/mi.
			data.SetValue(new Kana("ミ"));
			button.onClick.Invoke();
			// Exactly one one-shot, the registered clip, is expected on the root's audio source.
			Assert.Equal(new[] { clip }, source.OneShots);

			Object.Destroy(root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void MultiTappingOptionFollowsTheToggle()
		{
			using var folder = new TempDataFolder();
			var go = new GameObject("Option");
			var toggle = go.AddComponent<Toggle>();
			go.AddComponent(ViewType("FlickKeyboardAllowMultitapingOptionToggle"));
			var option = JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping;
			// Setting the option while the toggle exists pushes the value into the toggle, and
			// setting the toggle writes back, so both directions are checked.
			option.Value = false;
			Assert.False(toggle.isOn);

			toggle.isOn = true;
			Assert.True(option.Value);
			option.Value = false;
			Assert.False(toggle.isOn);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void FuriganaDebugViewFormatsItsString()
		{
			var go = new GameObject("Debug");
			// Inactive until the furigana string is set, so the view formats it when it is first
			// enabled.
			go.SetActive(false);
			var text = go.AddComponent<TextMeshProUGUI>();
			var view = go.AddComponent(ViewType("FuriganaDebugView"));
			SerializedFields.Set(view, "_furiganaStr", "水[みず]");
			go.SetActive(true);
			Assert.Equal(FuriganaUtils.FormatAllFurigana("水[みず]", true), text.text);

			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
