/*
 * Drives the platform helper components on a desktop player. Each test adds a component to a fresh
 * GameObject, sets its private serialized fields through SerializedFields.Set, and steps the
 * player loop with PlayerLoop.RunFrames so the component's start-up code runs. Components that
 * cannot be named from here are looked up by name through AddGameComponent. Checks on opened store
 * pages count Application.OpenedUrls first and look only at the entries added afterwards. Tests
 * destroy their objects and then run one frame so the destruction takes effect before the next
 * test starts.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.PlatformHelpers
{
	/// <summary>
	/// The small platform parts on a desktop player: app rating (082), Steam (102), Firebase (007), the iOS mute switch (057).
	/// </summary>
	public class PlatformHelpersTests
	{
		/// <summary>
		/// anyTypeOfThePart only picks the assembly that is searched; that type itself is never
		/// added. The component added is the one found by typeName in that assembly, which lets the
		/// tests add types they cannot reference directly.
		/// </summary>
		private static Component AddGameComponent(GameObject gameObject, Type anyTypeOfThePart, string typeName) =>
			gameObject.AddComponent(anyTypeOfThePart.Assembly.GetType(typeName));

		/// <summary>
		/// Creates an in-memory GameAppData with only the private _steamId set. The store checks
		/// below expect that id at the end of the URL: "424242" becomes the path /app/424242.
		/// </summary>
		private static GameAppData NewAppData(string steamId)
		{
			var appData = ScriptableObject.CreateInstance<GameAppData>();
			SerializedFields.Set(appData, "_steamId", steamId);
			return appData;
		}

		[Fact]
		public void TheRatingTriggerOpensTheStorePageWhenNoPromptCanAppear()
		{
			var go = new GameObject("Rate us");
			var opener = (ITriggerable)AddGameComponent(go, typeof(AppRating.AppRatingManager), "AppRating.InAppRatingOpener");
			SerializedFields.Set(opener, "_currentAppData", NewAppData("424242"));
			SerializedFields.Set(opener, "_openStorePageIfError", true);
			// One frame lets the opener's start-up code run before it is triggered.
			PlayerLoop.RunFrames(1);
			// Application.OpenedUrls keeps entries from earlier tests, so the count is taken here
			// and only later entries are compared.
			int opened = Application.OpenedUrls.Count;

			Assert.False(opener.HasNoEffect());
			opener.Trigger(go);
			PlayerLoop.RunFrames(1);

			// Single() also fails if the trigger opened more than one URL.
			Assert.Equal("https://store.steampowered.com/app/424242", Application.OpenedUrls.Skip(opened).Single());
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void WithoutTheStoreFallbackTheRatingTriggerOpensNothing()
		{
			var go = new GameObject("Rate us");
			var opener = (ITriggerable)AddGameComponent(go, typeof(AppRating.AppRatingManager), "AppRating.InAppRatingOpener");
			SerializedFields.Set(opener, "_currentAppData", NewAppData("424242"));
			PlayerLoop.RunFrames(1);
			int opened = Application.OpenedUrls.Count;

			opener.Trigger(go);
			PlayerLoop.RunFrames(1);

			// With _openStorePageIfError left unset, the trigger adds no URL.
			Assert.Equal(opened, Application.OpenedUrls.Count);
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ASteamOnlyObjectIsRemovedWithoutSteamworks()
		{
			var go = new GameObject("Steam friends button");
			AddGameComponent(go, typeof(SteamworksHelper.SteamManager), "SteamworksHelper.SteamOnlyObject");

			// Unity's overloaded == reports a destroyed object as null. No frame runs between
			// AddComponent and this check, so the removal has to happen while the component is
			// being added.
			Assert.True(go == null);
		}

		[Fact]
		public void AStandaloneNotSteamDeckObjectShowsItsContentOnADesktopPlayer()
		{
			var go = new GameObject("Quit button holder");
			var content = new GameObject("Quit button");
			content.SetActive(false);
			// Both objects start inactive, so the holder's enable code cannot run before _runtime
			// and _content are set. It first runs when the holder is activated below.
			go.SetActive(false);
			var holder = go.AddComponent<SteamworksHelper.StandaloneAndNotSteamDeckObject>();
			SerializedFields.Set(holder, "_runtime", true);
			SerializedFields.Set(holder, "_content", new Optional<GameObject>(content));

			go.SetActive(true);

			Assert.True(go != null);
			Assert.True(content.activeSelf);
			UnityEngine.Object.Destroy(go);
			UnityEngine.Object.Destroy(content);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void TheSteamPageOpenerOpensTheGameStorePage()
		{
			var go = new GameObject("Wishlist");
			var opener = (ITriggerable)AddGameComponent(go, typeof(SteamworksHelper.SteamManager), "SteamworksHelper.SteamPageOpener");
			// Replacing _appData switches HasNoEffect from true to false without a frame in
			// between, so the check reads the current _appData on each call.
			SerializedFields.Set(opener, "_appData", NewAppData(""));
			Assert.True(opener.HasNoEffect());
			SerializedFields.Set(opener, "_appData", NewAppData("1234"));
			int opened = Application.OpenedUrls.Count;

			Assert.False(opener.HasNoEffect());
			opener.Trigger(go);

			// No frame runs between Trigger and this check, so this opener opens the URL within
			// the call itself. The rating opener above needed one frame.
			Assert.Equal("https://store.steampowered.com/app/1234", Application.OpenedUrls.Skip(opened).Single());
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void AFirebaseOnlyObjectIsRemovedWithoutFirebase()
		{
			var go = new GameObject("Firebase consent");
			AddGameComponent(go, typeof(FirebaseHelper.FirebasePlatform), "FirebaseHelper.FirebaseOnlyObject");
			// Unlike the Steam-only object, the Firebase-only object is removed only after a frame
			// has run.
			PlayerLoop.RunFrames(1);

			Assert.True(go == null);
		}

		[Fact]
		public void TheMuteSwitchMessageRaisesTheEvent()
		{
			var go = new GameObject("Mute switch");
			var detector = go.AddComponent<MuteSwitchDetector>();
			PlayerLoop.RunFrames(1);
			bool? muted = null;
			// muted stays null until the event fires, so Assert.True(muted) below fails if no
			// event is raised.
			detector.onMuteSwitchChanged.AddListener(value => muted = value);

			// What the native iOS side sends through UnitySendMessage.
			go.SendMessage("OnMuteStateChanged", "true");
			Assert.True(muted);
			// "true" and "False" are both understood, so the message text is matched regardless of
			// case.
			go.SendMessage("OnMuteStateChanged", "False");
			Assert.False(muted);
			// isMuted follows the last message that was received.
			Assert.False(detector.isMuted);
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void TheSwitchLanguageMapKeepsTheEnabledGameLanguagesInOrder()
		{
			// Builds a SwitchLanguage whose Language asset has _isEnabled set. The result of the
			// last Set is returned as the SwitchLanguage.
			SwitchHelper.SwitchLanguage NewSwitchLanguage(string key, bool enabled)
			{
				var language = ScriptableObject.CreateInstance<global::Localization.Language>();
				SerializedFields.Set(language, "_isEnabled", enabled);
				var switchLanguage = ScriptableObject.CreateInstance<SwitchHelper.SwitchLanguage>();
				SerializedFields.Set(switchLanguage, "_language", language);
				return SerializedFields.Set(switchLanguage, "_languageKey", key);
			}
			var list = ScriptableObject.CreateInstance<SwitchHelper.SwitchLanguageList>();
			list.SetValue(new[] { NewSwitchLanguage("fr", true), NewSwitchLanguage("ja", false), NewSwitchLanguage("en-US", true) });

			// The disabled "ja" entry is dropped, and the enabled entries keep their order from
			// the array.
			Assert.Equal(new[] { "fr", "en-US" }, list.GetLanguages().Select(l => l.Key));
		}
	}
}
