/*
 * Checks the menu views bound to the NinjaKanaOptions singleton and to a kana pool, in both
 * directions. Dropdowns are built inactive with their option texts, so each view is added before
 * activation and reads the current option when the object is activated. After that, changing the
 * control writes the option, and changing the option moves the control. The label test loads a
 * one-key text table into the localization data so the kana count view can format its text. Each
 * test works under a temporary data folder or localization scene and destroys its objects with a
 * frame run afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Localization;
using NinjaKana;
using NinjaKana.Views;
using Tests.Localization;
using Tests.Tools;
using Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.NinjaKanaViews
{
	/// <summary>
	/// The Ninja Kana menu: the kana selection and type dropdowns and the zen toggle write the
	/// minigame's options (and follow them); the pool size label and the start button follow the
	/// kana pool.
	/// </summary>
	public class NinjaKanaViewsTests
	{
		/// <summary>
		/// Builds an inactive dropdown with one option per entry, in order, so an entry's position
		/// is the index the view maps to an option value.
		/// </summary>
		private static TMP_Dropdown NewDropdown(string name, params string[] entries)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			var dropdown = go.AddComponent<TMP_Dropdown>();
			var options = new List<TMP_Dropdown.OptionData>();
			foreach (var entry in entries)
				options.Add(new TMP_Dropdown.OptionData(entry));
			dropdown.options = options;
			return dropdown;
		}

		/// <summary>
		/// Destroys each component's GameObject, then runs a frame because Object.Destroy takes
		/// effect at the end of the frame.
		/// </summary>
		private static void Destroy(params Component[] components)
		{
			foreach (var component in components)
				Object.Destroy(component.gameObject);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void SelectionDropdownChoosesWhichKanaAppear()
		{
			using var folder = new TempDataFolder();
			var option = NinjaKanaOptions.Instance.KanaSelectionOption;
			option.Value = NinjaKanaOptions.KanaSelection.All;
			var dropdown = NewDropdown("Selection", "Only unlocked", "All", "Custom");
			dropdown.gameObject.AddComponent<NinjaKanaSelectionDropdown>();
			dropdown.gameObject.SetActive(true);
			// All is the second entry, so the index is 1.
			Assert.Equal(1, dropdown.value);

			dropdown.value = 2;
			Assert.Equal(NinjaKanaOptions.KanaSelection.Custom, option.Value);
			option.Value = NinjaKanaOptions.KanaSelection.OnlyUnlocked;
			Assert.Equal(0, dropdown.value);
			Destroy(dropdown);
		}

		[Fact]
		public void SelectionDropdownReadsAnUnknownValueAsTheFirstEntry()
		{
			using var folder = new TempDataFolder();
			var option = NinjaKanaOptions.Instance.KanaSelectionOption;
			option.Value = "unknown";
			var dropdown = NewDropdown("Selection", "Only unlocked", "All", "Custom");
			dropdown.gameObject.AddComponent<NinjaKanaSelectionDropdown>();
			dropdown.gameObject.SetActive(true);

			// A value outside the known ones is shown as index 0, and the option is rewritten to
			// OnlyUnlocked.
			Assert.Equal(0, dropdown.value);
			Assert.Equal(NinjaKanaOptions.KanaSelection.OnlyUnlocked, option.Value);
			Destroy(dropdown);
		}

		[Fact]
		public void TypeDropdownChoosesHiraganaKatakanaOrBoth()
		{
			using var folder = new TempDataFolder();
			var option = NinjaKanaOptions.Instance.KanaTypeOption;
			option.Value = NinjaKanaOptions.KanaType.All;
			var dropdown = NewDropdown("Type", "All", "Hiragana", "Katakana");
			dropdown.gameObject.AddComponent<NinjaKanaTypeDropdown>();
			dropdown.gameObject.SetActive(true);
			Assert.Equal(0, dropdown.value);

			dropdown.value = 2;
			Assert.Equal(NinjaKanaOptions.KanaType.Katakana, option.Value);
			option.Value = NinjaKanaOptions.KanaType.Hiragana;
			Assert.Equal(1, dropdown.value);
			Destroy(dropdown);
		}

		[Fact]
		public void ZenToggleSwitchesZenMode()
		{
			using var folder = new TempDataFolder();
			var option = NinjaKanaOptions.Instance.ZenMode;
			option.Value = false;
			var go = new GameObject("Zen");
			var toggle = go.AddComponent<Toggle>();
			go.AddComponent(typeof(NinjaKanaSelectionDropdown).Assembly.GetType("NinjaKana.Views.NinjaKanaZenModeOptionToggle"));
			// The toggle follows the option at once, with no frame run, and writes the option back
			// when switched.
			Assert.False(toggle.isOn);

			toggle.isOn = true;
			Assert.True(option.Value);
			option.Value = false;
			Assert.False(toggle.isOn);
			Destroy(toggle);
		}

		[Fact]
		public void PoolSizeLabelAndStartButtonFollowThePool()
		{
			using var localization = new LocalizationScene();
			// The game's text table holds this key; the test table is written here with it.
			var path = Path.Combine(localization.Folder.Path, "ninja.tsv");
			// The columns are key, English, French and audio index; #VALUE in the text is replaced
			// by the pool's count.
			File.WriteAllText(path, "Key\tEnglish\tFrench\tAudioIndex\nNinjaKana/Options/KanaNumber\t#VALUE kana\t#VALUE kanas\t0\n");
			var (header, keys, rows) = CSVReaderUtils.LoadKeyContentDataCSV(path, '\t', "Key", new[] { "English", "French", "AudioIndex" });
			SerializedFields.Set(localization.Data, "_header", header.Split('\t'));
			SerializedFields.Set(localization.Data, "_keys", keys.ToArray());
			SerializedFields.Set(localization.Data, "_content", rows.ToArray());
			localization.Start();

			var pool = ScriptableObject.CreateInstance<NinjaKanaPool>();
			var labelObject = new GameObject("KanaNumber");
			labelObject.SetActive(false);
			var label = labelObject.AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(labelObject.AddComponent<NinjaKanaKanaNumberView>(), "_kanaPool", pool);
			labelObject.SetActive(true);
			var buttons = new GameObject("StartButtons");
			buttons.SetActive(false);
			var start = new GameObject("Start");
			var locked = new GameObject("LockedStart");
			var switcher = buttons.AddComponent<NinjaKanaStartButtonSwitcher>();
			SerializedFields.Set(switcher, "_startButton", start);
			SerializedFields.Set(switcher, "_lockedStartButton", locked);
			SerializedFields.Set(switcher, "_kanaPool", pool);
			buttons.SetActive(true);
			PlayerLoop.RunFrames(1);

			// An empty pool shows 0 and only the locked start button. Three kana show the usable
			// button, and emptying the pool again brings the lock back.
			Assert.Equal("0 kana", label.text);
			Assert.False(start.activeSelf);
			Assert.True(locked.activeSelf);

			pool.Set(new[] { "あ", "い", "う" }, 3);
			Assert.Equal("3 kana", label.text);
			Assert.True(start.activeSelf);
			Assert.False(locked.activeSelf);

			pool.Set(new string[0], 0);
			Assert.Equal("0 kana", label.text);
			Assert.True(locked.activeSelf);
			Object.Destroy(start);
			Object.Destroy(locked);
			Destroy(label, switcher);
		}
	}
}
