/*
 * Checks that each option toggle component binds a UI Toggle to an option property of its own in
 * both directions, that the max-question toggles act as a radio group over one shared count, and
 * that the controller dropdown, the mute popup opener and the feedback colours follow their
 * options. Components are added by type name through GameType and wired with Set before
 * activation. Both tests keep the singleton option values they change and restore them in finally
 * blocks, because those values outlive the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileController;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Dialogue.DialogueScene;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>The options screen's toggles and dropdown, and the iOS silent-switch popup.</summary>
	public class OptionsTests
	{
		/// <summary>
		/// GameType resolves these names to types at run time; each one must derive from
		/// ReactiveToggle, since the test casts the added component to it.
		/// </summary>
		private static readonly string[] Toggles =
		{
			// The three toggles with their own files, then those of TogglesImplementationOption.cs and the notification one.
			"AutoSelectInputFieldForTestOptionToggle", "DisableDialogueVoiceAutoPlayOptionToggle", "DontKnowButtonOptionToggle",
			"FullKanaKeyboardForTestOptionToggle", "HideInputCharacterNumberClueOptionToggle", "HideRomajiOptionToggle",
			"KanaKeyboardSoundOptionToggle", "LearnTooMuchWarningOptionToggle", "ManualValidationForSentenceBlocksOptionToggle",
			"RemoveBattleTimerOptionToggle", "SentenceByBlockElementAudioOptionToggle", "ShowDialogueSentenceOrderFeedbackOptionToggle",
			"SkipProperNounsInLessonOptionToggle", "TestSkipShowCorrectAnswerToggle", "TutorialEnableToggle",
			"WordTooltipOptionToggle", "SmartTestNotificationEnableToggle",
		};

		[Fact]
		public void EachToggleShowsAndWritesAnOptionOfItsOwnAndTheCountTogglesActAsARadioGroup()
		{
			var go = new GameObject("Options");
			var options = new List<IReadOnlyReactiveProperty<bool>>();
			foreach (var name in Toggles)
			{
				var toggleObject = Child(go, name);
				var reactive = (global::UITools.ReactiveToggle)toggleObject.AddComponent(GameType(name));
				var toggle = toggleObject.GetComponent<Toggle>();
				var option = reactive.EnableProperty;
				options.Add(option);
				// The toggle must start showing the option's current value, and flipping it either
				// way must write the option at once, without running a frame.
				bool before = option.Value;
				Assert.Equal(before, toggle.isOn);
				toggle.isOn = !before;
				Assert.Equal(!before, option.Value);
				toggle.isOn = before;
				Assert.Equal(before, option.Value);
			}
			// Distinct over the property references shows that no two toggles share an option
			// property.
			Assert.Equal(Toggles.Length, options.Distinct().Count());

			// The current count is kept so the finally block can put it back.
			int count = GameOptions.Instance.TestQuestionNumber.Value;
			// Builds a max toggle inactive so _value and _text are set before it enables, then
			// activates it.
			Toggle Max(int value)
			{
				var toggleObject = Child(go, "Max" + value);
				toggleObject.SetActive(false);
				var label = Child(toggleObject, "Label").AddComponent<TextMeshProUGUI>();
				var max = toggleObject.AddComponent(GameType("SmartTestWordMaxToggle"));
				Set(max, ("_value", value), ("_text", label));
				toggleObject.SetActive(true);
				return toggleObject.GetComponent<Toggle>();
			}
			try
			{
				// The count is set to 10 before the toggles exist, so the toggle for 10 starts
				// checked.
				GameOptions.Instance.TestQuestionNumber.Value = 10;
				var ten = Max(10);
				var twenty = Max(20);
				PlayerLoop.RunFrames(1);
				// Each max toggle writes its own value into its label.
				Assert.Equal("20", twenty.GetComponentInChildren<TMP_Text>().text);
				Assert.True(ten.isOn);
				Assert.False(twenty.isOn);
				// Checking another toggle writes its value to the count and unchecks the one
				// before it.
				twenty.isOn = true;
				Assert.Equal(20, GameOptions.Instance.TestQuestionNumber.Value);
				Assert.False(ten.isOn);
				// Unchecking the chosen one leaves the count as it is.
				twenty.isOn = false;
				Assert.Equal(20, GameOptions.Instance.TestQuestionNumber.Value);
			}
			finally
			{
				GameOptions.Instance.TestQuestionNumber.Value = count;
				UnityEngine.Object.Destroy(go);
			}
		}

		[Fact]
		public void TheControllerDropdownFollowsItsOptionTheSilentSwitchPopupStaysOffOnTheDesktopAndColoursFollowColourBlindness()
		{
			// The controller mode is kept so the finally block can restore it.
			int mode = VirtualControllerOption.Instance.ControllerMode.Property.Value;
			var go = new GameObject("Dropdown");
			// The object stays inactive until the options list is in place and the dropdown
			// component is added.
			go.SetActive(false);
			var dropdown = go.AddComponent<TMP_Dropdown>();
			dropdown.options = new[] { "Joystick", "Cross", "None" }.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
			go.AddComponent(GameType("VirtualControllerOptionDropdown"));
			var mute = new GameObject("Mute");
			mute.AddComponent<iOSMutePopupOpener>();
			try
			{
				go.SetActive(true);
				// The dropdown index and the mode value are compared directly, so the option order
				// must match the mode numbers.
				Assert.Equal(mode, dropdown.value);
				dropdown.value = VirtualControllerOption.None;
				Assert.Equal(VirtualControllerOption.None, VirtualControllerOption.Instance.ControllerMode.Value);
				// Changing the option also moves the dropdown, so the binding runs both ways.
				VirtualControllerOption.Instance.ControllerMode.Value = VirtualControllerOption.VirtualCross;
				Assert.Equal(VirtualControllerOption.VirtualCross, dropdown.value);

				PlayerLoop.RunFrames(1);
				// On the desktop the popup opener is gone after one frame, while the
				// MuteSwitchDetector checked further down stays on the object.
				Assert.Null(mute.GetComponent<iOSMutePopupOpener>());
				// The feedback colours follow the colour-blind option.
				Assert.Equal((DB16ColorPalette.FadedRed, DB16ColorPalette.Leaf), (ColorConstants.Instance.WrongColor, ColorConstants.Instance.CorrectColor));
				// Switching the colour-blind option changes the wrong and correct colours at once,
				// with no frame in between.
				AccessibilityOptions.Instance.ColorBlind.Value = true;
				Assert.Equal((DB16ColorPalette.Bronze, DB16ColorPalette.CadetBlue), (ColorConstants.Instance.WrongColor, ColorConstants.Instance.CorrectColor));
				Assert.NotNull(mute.GetComponent<MuteSwitchDetector>());
			}
			finally
			{
				VirtualControllerOption.Instance.ControllerMode.Value = mode;
				// The colour-blind option is turned off again, the default these assertions start
				// from.
				AccessibilityOptions.Instance.ColorBlind.Value = false;
				UnityEngine.Object.Destroy(go);
				UnityEngine.Object.Destroy(mute);
			}
		}
	}
}
