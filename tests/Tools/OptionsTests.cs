/*
 * Checks that options and LocalPrefs keep their values across a new start of the game. Each test
 * runs in its own TempDataFolder, whose Restart makes PlayerPrefs read their file from disk again.
 * It also checks OptionsManager setting a value from text, both for a registered option and for a
 * key no option holds.
 */
using System.IO;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Tools
{
	public class OptionsTests
	{
		[Fact]
		public void OptionSetInOneStartIsReadInTheNext()
		{
			using var folder = new TempDataFolder();
			// A fresh AccessibilityOptions in an empty folder reads false. After it is set to
			// true, the next instance reads true and playerprefs.json exists, so the value went to
			// disk.
			var firstStart = new AccessibilityOptions();
			Assert.False(firstStart.LeftHandedMode.Value);

			firstStart.LeftHandedMode.Value = true;
			folder.Restart();
			var nextStart = new AccessibilityOptions();

			Assert.True(nextStart.LeftHandedMode.Value);
			Assert.True(nextStart.LeftHandedMode.Property.Value);
			Assert.True(File.Exists(Path.Combine(folder.Path, "playerprefs.json")));
		}

		[Fact]
		public void LocalPrefsKeepEachTypeBetweenStarts()
		{
			using var folder = new TempDataFolder();
			LocalPrefs.Instance.SetBool("t088.bool", true);
			LocalPrefs.Instance.SetInt("t088.int", 42);
			LocalPrefs.Instance.SetFloat("t088.float", 0.25f);
			LocalPrefs.Instance.SetString("t088.string", "fr");

			folder.Restart();

			Assert.True(LocalPrefs.Instance.GetBool("t088.bool"));
			Assert.Equal(42, LocalPrefs.Instance.GetInt("t088.int"));
			Assert.Equal(0.25f, LocalPrefs.Instance.GetFloat("t088.float"));
			Assert.Equal("fr", LocalPrefs.Instance.GetString("t088.string"));
			// A key that was never set reads false.
			Assert.False(LocalPrefs.Instance.GetBool("t088.missing"));
		}

		[Fact]
		public void OptionsManagerSetsARegisteredOptionFromTextAndNotifies()
		{
			using var folder = new TempDataFolder();
			var fps = new IntOption("t088.fps", 60);
			BaseOption changed = null;
			// Keeps the last option reported as changed; the subscription is disposed at the end
			// of the test.
			using var subscription = OptionsManager.Instance.OnOptionChanged.Subscribe(o => changed = o);

			// Text that does not parse as an int leaves the value at 60 and sends no change.
			OptionsManager.Instance.SetOptionValue("t088.fps", "not a number", DataType.Int);
			Assert.Equal(60, fps.Value);
			Assert.Null(changed);

			OptionsManager.Instance.SetOptionValue("t088.fps", "30", DataType.Int);
			Assert.Equal(30, fps.Value);
			Assert.Same(fps, changed);
			Assert.Equal("30", fps.GetOptionValue());
		}

		[Fact]
		public void UnregisteredKeyGoesStraightToThePrefsInTheOptionsFormat()
		{
			using var folder = new TempDataFolder();
			OptionsManager.Instance.SetOptionValue("t088.unregistered", "true", DataType.Boolean);

			// Booleans are stored as the int 1, which is what BoolOption reads back.
			Assert.Equal(1, LocalPrefs.Instance.GetInt("t088.unregistered"));
			Assert.True(new BoolOption("t088.unregistered", false).Value);
		}

		[Fact]
		public void ResetToDefaultStoresTheDefaultValue()
		{
			using var folder = new TempDataFolder();
			var brightness = new FloatOption("t088.brightness", 1f);
			brightness.Value = 0.5f;

			// ResetToDefault stores the default itself: after Restart, an option built with a
			// different default (0.8) still reads the stored 1.
			brightness.ResetToDefault();
			folder.Restart();

			Assert.Equal(1f, new FloatOption("t088.brightness", 0.8f).Value);
		}
	}
}
