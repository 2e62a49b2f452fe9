/*
 * Checks that fonts installed on the machine are added as fallbacks of a TextMeshPro game font,
 * driven by FontData assets. The helpers build FontData in memory by setting serialized fields,
 * and build an inactive GameObject that holds the loader and its failure logger. A test activates
 * that object and then runs two player-loop frames so loading can finish. The static FontLoaded
 * property is shared by all loaders, so NewLoader sets it back to false before every test. Other
 * tests call FontData.Load directly and read its Result, covering matching by name, fallback
 * FontData, exclusion lists, addressable fonts and analytics reports.
 */
using System.IO;
using System.Linq;
using Fonts;
using Tests.Analytics;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Tests.Fonts
{
	public class FontsTests
	{
		// OSFontLogger is internal to its part: the boot scene adds it by its type, as Unity does.
		private static readonly System.Type LoggerType = typeof(OSFontsLoader).Assembly.GetType("Fonts.OSFontLogger");

		/// <summary>
		/// Sets the serialized fields an inspector would fill. Null fallbacks and a null exclusion
		/// list are replaced by empty arrays.
		/// </summary>
		private static FontData NewFontData(string name, string[] possibleNames, FontData[] fallbacks = null, string[] toExclude = null)
		{
			var fontData = ScriptableObject.CreateInstance<FontData>();
			fontData.name = name;
			SerializedFields.Set(fontData, "_possibleNames", possibleNames);
			SerializedFields.Set(fontData, "_fallbacks", fallbacks ?? new FontData[0]);
			SerializedFields.Set(fontData, "_toExcludeList", toExclude ?? new string[0]);
			// Left empty in the inspector, the serialized reference is still there.
			SerializedFields.Set(fontData, "_fontRefToLoad", new AssetReferenceFont(""));
			return fontData;
		}

		/// <summary>The boot scene's loader (with its failure logger) over the game font; Awake starts the loading.</summary>
		private static (GameObject gameObject, OSFontsLoader loader) NewLoader(TMP_FontAsset gameFont, params FontData[] fonts)
		{
			// The engine starts a fresh play session with statics reset.
			((ReactiveProperty<bool>)typeof(OSFontsLoader).GetField("_fontLoaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Value = false;
			// The object stays inactive until the test activates it, so the fields below are set
			// before Awake runs; adding components to an active object would run Awake at once.
			var gameObject = new GameObject("Fonts");
			gameObject.SetActive(false);
			var loader = gameObject.AddComponent<OSFontsLoader>();
			gameObject.AddComponent(LoggerType);
			SerializedFields.Set(loader, "_fonts", fonts);
			SerializedFields.Set(loader, "_gameFont", gameFont);
			return (gameObject, loader);
		}

		/// <summary>A regular face installed on this machine, by its file name.</summary>
		private static string AnInstalledRegularFont()
			=> Font.GetPathsToOSFonts()
				.Select(path => Path.GetFileNameWithoutExtension(path))
				.FirstOrDefault(name => !name.ToLower().Contains("bold") && !name.ToLower().Contains("italic") && !name.ToLower().Contains("dashed"));

		[Fact]
		public void MachineFontsMatchingAFontDataAreAddedAsFallbacks()
		{
			// The chosen face has no bold, italic or dashed in its file name; the assert fails the
			// test outright on a machine without such a file.
			string installed = AnInstalledRegularFont();
			Assert.True(installed != null, "this machine has no regular font file");
			var gameFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			// The first name matches nothing and the second is the installed name upper-cased, so
			// a pass shows that matching ignores case and goes on past a miss.
			var fontData = NewFontData("Latin", new[] { "no-such-font-name", installed.ToUpperInvariant() });
			var (gameObject, loader) = NewLoader(gameFont, fontData);
			FontData succeeded = null;
			loader.OnFontLoadSuccessEvent += font => succeeded = font;
			bool? loadedSeen = null;
			// The subscription records the value FontLoaded pushes, and the using declaration
			// disposes it when the test ends.
			using var subscription = OSFontsLoader.FontLoaded.Subscribe(loaded => loadedSeen = loaded);

			gameObject.SetActive(true);
			// Activation alone does not finish loading; FontLoaded only turns true during the
			// frames run after it.
			Assert.False(OSFontsLoader.FontLoaded.Value);
			PlayerLoop.RunFrames(2);

			Assert.True(OSFontsLoader.FontLoaded.Value);
			Assert.True(loadedSeen);
			Assert.Same(fontData, succeeded);
			// Exactly one fallback is added, and its source file path names the installed face and
			// exists on disk.
			var fallback = Assert.Single(gameFont.fallbackFontAssetTable);
			Assert.Contains(installed.ToLower(), fallback.sourceFontFile.path.ToLower());
			Assert.True(File.Exists(fallback.sourceFontFile.path));

			// A second scene's loader of the same game font, once the fonts are loaded: the fallback is not appended again.
			var secondScene = Object.Instantiate(gameObject);
			// Instantiate copies the object with its serialized fields, so the clone's loader
			// wakes over the same game font while FontLoaded is already true.
			PlayerLoop.RunFrames(2);
			Assert.Same(fallback, Assert.Single(gameFont.fallbackFontAssetTable));
			// Both objects live in the scene and would outlast the test if not destroyed here.
			Object.DestroyImmediate(secondScene);
			Object.DestroyImmediate(gameObject);
		}

		[Fact]
		public void AFontThatNoFileMatchesIsReportedThroughAnalytics()
		{
			// The installed platform records every analytics event, so the single event asserted
			// below is the only one sent.
			var platform = RecordingAnalyticsPlatform.Install();
			var gameFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			var fontData = NewFontData("Klingon", new[] { "no-such-font-name" });
			var (gameObject, loader) = NewLoader(gameFont, fontData);
			FontData failed = null;
			loader.OnFontLoadFailedEvent += font => failed = font;

			gameObject.SetActive(true);
			PlayerLoop.RunFrames(2);

			Assert.Same(fontData, failed);
			Assert.Empty(gameFont.fallbackFontAssetTable);
			// FontLoaded turns true even when the only FontData failed.
			Assert.True(OSFontsLoader.FontLoaded.Value);
			// The event payload joins the font name, OS and device model with underscores, as
			// Klingon_<os>_<device>.
			Assert.Equal(("OSFontFailed", "Klingon_" + SystemInfo.operatingSystem + "_" + SystemInfo.deviceModel), Assert.Single(platform.Events));
			Object.DestroyImmediate(gameObject);
		}

		[Fact]
		public void FallbackFontDataAreTriedWhenNoNameMatches()
		{
			string installed = AnInstalledRegularFont();
			Assert.True(installed != null, "this machine has no regular font file");
			var gameFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			var found = NewFontData("Found", new[] { installed });
			var missing = NewFontData("Missing", new[] { "no-such-font-name" });

			// None of its own names match, but its fallback does, so Load reports true.
			Assert.True(NewFontData("WithFound", new[] { "no-such-font-name" }, new[] { found }).Load(gameFont).Result);
			// Load reports false when one of its two fallbacks misses, even though the other
			// matches.
			Assert.False(NewFontData("WithMissing", new[] { "no-such-font-name" }, new[] { found, missing }).Load(gameFont).Result);
			// Each of the two calls added the found face again, so direct Load calls append a
			// repeated match a second time.
			Assert.Equal(2, gameFont.fallbackFontAssetTable.Count);
		}

		[Fact]
		public void ExcludedPathsAreNotMatched()
		{
			string installed = AnInstalledRegularFont();
			Assert.True(installed != null, "this machine has no regular font file");
			var gameFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			// The exclusion entry is the lower-cased installed name, so the one file that matches
			// by name is skipped.
			var fontData = NewFontData("Excluded", new[] { installed }, toExclude: new[] { installed.ToLower() });

			Assert.False(fontData.Load(gameFont).Result);
			Assert.Empty(gameFont.fallbackFontAssetTable);
		}

		[Fact]
		public void AnAddressableFontWinsOverTheMachineFonts()
		{
			var font = new Font("/fonts/GameCJK.otf");
			// The font is registered under an address that the FontData then references through
			// its AssetReferenceFont; none of its machine names match.
			Addressables.Register("font-game-cjk", font);
			var gameFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
			var fontData = NewFontData("CJK", new[] { "no-such-font-name" });
			SerializedFields.Set(fontData, "_fontRefToLoad", new AssetReferenceFont("font-game-cjk"));

			Assert.True(fontData.Load(gameFont).Result);
			// The single fallback is built from the very Font object that was registered.
			Assert.Same(font, Assert.Single(gameFont.fallbackFontAssetTable).sourceFontFile);
		}
	}
}
