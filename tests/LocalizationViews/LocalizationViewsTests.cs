/*
 * Wires localization views onto UI objects over a LocalizationScene and checks that they follow
 * language changes. The language dropdown lists and sets languages, TextLocalizer and
 * DropdownLocalizer translate their keys, and the secondary-language toggle updates the options. A
 * keyboard switcher picks its layout on enable, and a content displayer waits for the manager.
 * Most helpers create objects inactive so serialized fields are set before the components wake.
 * Each test ends by destroying what it built through UIScene.
 */
using System.Linq;
using Localization;
using Localization.Views;
using Tests.Localization;
using Tests.UITools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.LocalizationViews
{
	public class LocalizationViewsTests
	{
		/// <summary>
		/// Types named only as strings are found in the assembly of LanguageOptions; GetType with
		/// true throws if the name is wrong.
		/// </summary>
		private static Component AddViewComponent(GameObject go, string typeName)
			=> go.AddComponent(typeof(LanguageOptions).Assembly.GetType(typeName, true));

		/// <summary>A TMP text with a TextLocalizer on the key, as a screen holds it.</summary>
		private static TMP_Text NewLocalizedText(string key)
		{
			var go = UIScene.NewUIObject("Text " + key);
			// Inactive until the key is set, so the localizer translates the right key when it
			// first wakes.
			go.SetActive(false);
			var text = go.AddComponent<TextMeshProUGUI>();
			var localizer = AddViewComponent(go, "Localization.Views.TextLocalizer");
			SerializedFields.Set(localizer, "_key", key);
			go.SetActive(true);
			return text;
		}

		/// <summary>A dropdown whose option texts, typed in the editor, are keys; with a caption.</summary>
		private static TMP_Dropdown NewDropdown(string name, params string[] options)
		{
			var go = UIScene.NewUIObject(name);
			// Returned inactive: the caller adds its localization component and then activates it.
			go.SetActive(false);
			var caption = UIScene.NewUIObject("Caption", go.transform).AddComponent<TextMeshProUGUI>();
			var dropdown = go.AddComponent<TMP_Dropdown>();
			// m_CaptionText is TMP_Dropdown's own caption field, which it refreshes with the
			// selected option's text.
			SerializedFields.Set(dropdown, "m_CaptionText", caption);
			dropdown.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
			return dropdown;
		}

		/// <summary>
		/// The caption is the only TMP text under the dropdown, so the first one found is it.
		/// </summary>
		private static string Caption(TMP_Dropdown dropdown) => dropdown.GetComponentInChildren<TMP_Text>().text;

		[Fact]
		public void TheLanguageDropdownChangesTheLanguageAndEveryTextFollows()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start();
			var title = NewLocalizedText("Basic/Name");
			var languages = NewDropdown("Languages");
			var languageDropdown = languages.gameObject.AddComponent<GameLanguageOptionDropdown>();
			SerializedFields.Set(languageDropdown, "_languages", scene.List);
			languages.gameObject.SetActive(true);
			var answers = NewDropdown("Answers", "Basic/Yes", "Basic/Cancel");
			answers.gameObject.AddComponent<DropdownLocalizer>();
			answers.gameObject.SetActive(true);
			var cancel = new LocalizedString("Basic/Cancel");
			PlayerLoop.RunFrames(1);
			// The dropdown lists each language's display name, with (Beta) after Japanese, and
			// starts on the current language, English, at index 0.
			Assert.Equal(new[] { "English", "Français", "日本語 (Beta)" }, languages.options.Select(o => o.text));
			Assert.Equal(0, languages.value);
			Assert.Equal("Name", title.text);
			// The localizer has replaced the key texts with English ones.
			Assert.Equal(new[] { "Yes", "Cancel" }, answers.options.Select(o => o.text));
			Assert.Equal("Yes", Caption(answers));

			// The player picks "Français".
			languages.value = 1;
			// Setting value raises the dropdown's change event; one frame lets the views refresh.
			PlayerLoop.RunFrames(1);

			Assert.Equal("fr", LanguageOptions.Instance.Language.Value);
			Assert.Same(scene.French, scene.CurrentLanguage.Value);
			Assert.Equal("Nom", title.text);
			Assert.Equal("Annuler", cancel.GetText());
			// The answer options and caption are retranslated in place from their keys.
			Assert.Equal(new[] { "Oui", "Annuler" }, answers.options.Select(o => o.text));
			Assert.Equal("Oui", Caption(answers));
			Assert.Equal("Français", Caption(languages));

			// Changed elsewhere (the dev console, a saved option), the dropdown follows.
			LanguageOptions.Instance.Language.Value = "en";
			PlayerLoop.RunFrames(1);

			// The dropdown follows the option back to English at index 0.
			Assert.Equal(0, languages.value);
			Assert.Equal("Name", title.text);
			Assert.Equal("Yes", Caption(answers));
			UIScene.Destroy(title.gameObject, languages.gameObject, answers.gameObject);
		}

		[Fact]
		public void SecondaryOnlyLanguagesAreNotOfferedByTheLanguageDropdown()
		{
			using var scene = new LocalizationScene("en-US");
			// Marked before Start and before the dropdown is built, so Japanese is left out of the
			// options.
			SerializedFields.Set(scene.Japanese, "_handledAsSecondaryLanguage", true);
			scene.Start();
			var languages = NewDropdown("Languages");
			var languageDropdown = languages.gameObject.AddComponent<GameLanguageOptionDropdown>();
			SerializedFields.Set(languageDropdown, "_languages", scene.List);
			languages.gameObject.SetActive(true);

			Assert.Equal(new[] { "English", "Français" }, languages.options.Select(o => o.text));
			UIScene.Destroy(languages.gameObject);
		}

		[Fact]
		public void ATextDisabledDuringALanguageChangeIsTranslatedWhenEnabledAgain()
		{
			using var scene = new LocalizationScene("en-US");
			scene.Start();
			var text = NewLocalizedText("Basic/Yes");
			PlayerLoop.RunFrames(1);
			// Hidden before the change, so the text is inactive while the language switches.
			text.gameObject.SetActive(false);

			LanguageOptions.Instance.Language.Value = "fr";
			PlayerLoop.RunFrames(1);
			text.gameObject.SetActive(true);

			// Re-enabling is expected to translate it into the current language.
			Assert.Equal("Oui", text.text);
			UIScene.Destroy(text.gameObject);
		}

		[Fact]
		public void TheSecondaryLanguageToggleUsesItsLanguageAndFallsBackToTheMainOne()
		{
			using var scene = new LocalizationScene("en-US");
			// The options are process-wide: their property may still show another test's value.
			LanguageOptions.Instance.UseSecondaryLanguage.Value = true;
			// Going through true makes this set a change to false, whatever the value was before.
			LanguageOptions.Instance.UseSecondaryLanguage.Value = false;
			scene.Start(withSecondaryLanguage: true);
			Assert.False(LanguageOptions.Instance.UseSecondaryLanguage.Value);
			Assert.Same(scene.English, scene.SecondaryLanguage.Value);
			var go = UIScene.NewUIObject("SecondaryLanguage");
			go.SetActive(false);
			var toggle = go.AddComponent<Toggle>();
			var secondaryToggle = AddViewComponent(go, "Localization.Views.EnableAndApplySecondaryLanguageOptionToggle");
			// The language this toggle turns on as secondary.
			SerializedFields.Set(secondaryToggle, "_secondaryLanguage", scene.Japanese);
			go.SetActive(true);
			Assert.False(toggle.isOn);

			// Turning the toggle on sets the secondary option to ja and the secondary variable to
			// Japanese, while the main language stays English.
			PointerInput.Click(go);

			Assert.True(toggle.isOn);
			Assert.True(LanguageOptions.Instance.UseSecondaryLanguage.Value);
			Assert.Equal("ja", LanguageOptions.Instance.SecondaryLanguage.Value);
			Assert.Same(scene.Japanese, scene.SecondaryLanguage.Value);
			Assert.Same(scene.English, scene.CurrentLanguage.Value);
			// A new LanguageOptions built after Folder.Restart still reads true, so the setting
			// was stored and not only held by the shared instance.
			scene.Folder.Restart();
			Assert.True(new LanguageOptions().UseSecondaryLanguage.Value);

			// While on, the secondary language stays when the main language changes.
			LanguageOptions.Instance.Language.Value = "fr";
			Assert.Same(scene.Japanese, scene.SecondaryLanguage.Value);

			// Turning the toggle off copies the main language, now fr, into the secondary option
			// and variable.
			PointerInput.Click(go);

			Assert.False(toggle.isOn);
			Assert.False(LanguageOptions.Instance.UseSecondaryLanguage.Value);
			Assert.Equal("fr", LanguageOptions.Instance.SecondaryLanguage.Value);
			Assert.Same(scene.French, scene.SecondaryLanguage.Value);
			UIScene.Destroy(go);
			// Reset because the options object is shared by every test.
			LanguageOptions.Instance.UseSecondaryLanguage.Value = false;
		}

		[Fact]
		public void TheAzertyKeyboardIsShownForFrenchAndTheDefaultOneOtherwise()
		{
			// fr-FR makes French the current language, so enabling the switcher shows the AZERTY
			// keyboard.
			using var scene = new LocalizationScene("fr-FR");
			scene.Start();
			var root = new GameObject("Keyboard");
			root.SetActive(false);
			var qwerty = new GameObject("Qwerty");
			qwerty.transform.SetParent(root.transform);
			var azerty = new GameObject("Azerty");
			azerty.transform.SetParent(root.transform);
			// The switcher sits on the inactive root and gets its fields before the root is
			// activated.
			var switcher = root.AddComponent<KeyboardLayoutSwitcher>();
			SerializedFields.Set(switcher, "_french", scene.French);
			SerializedFields.Set(switcher, "_currentLanguage", scene.CurrentLanguage);
			SerializedFields.Set(switcher, "_defaultKeyboard", qwerty);
			SerializedFields.Set(switcher, "_azertyKeyboard", azerty);

			root.SetActive(true);

			Assert.True(azerty.activeSelf);
			Assert.False(qwerty.activeSelf);

			// The layout is chosen when the keyboard opens.
			root.SetActive(false);
			// Changed while the root is inactive; the new layout appears when the root is enabled
			// again.
			LanguageOptions.Instance.Language.Value = "en";
			root.SetActive(true);

			Assert.False(azerty.activeSelf);
			Assert.True(qwerty.activeSelf);
			UIScene.Destroy(root);
		}

		[Fact]
		public void LocalizedContentIsShownOnceTheLocalizationManagerExists()
		{
			using var scene = new LocalizationScene("en-US");
			var widget = new GameObject("Widget");
			widget.SetActive(false);
			var content = new GameObject("Content");
			content.transform.SetParent(widget.transform);
			content.SetActive(false);
			// Added before any LocalizationManager exists.
			var displayer = AddViewComponent(widget, "Localization.Views.LocalizedTextContentDisplayerWhenDictionaryIsReady");
			SerializedFields.Set(displayer, "_content", content);
			widget.SetActive(true);
			// Two frames with no manager: the content stays hidden.
			PlayerLoop.RunFrames(2);
			Assert.False(content.activeSelf);

			scene.Start();
			// After Start and one frame, the displayer shows its content.
			PlayerLoop.RunFrames(1);

			Assert.True(content.activeSelf);
			UIScene.Destroy(widget);
		}
	}
}
