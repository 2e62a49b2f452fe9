/*
 * Tests of where the player is in the world, built on the WorldScene of the map tests, whose Text
 * helper is imported statically. The first test wires the current-place setter, the saver and the
 * HUD texts to the shared location variables. It then moves the player by a scene load and by a
 * location setter. The second builds a prefecture map of pooled markers and checks how found,
 * unfound and in-development places are shown and what clicking them does.
 */
using System.Linq;
using MVVM.Views;
using Tests.Tooltips;
using Tools;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.World.MapTests;

namespace Tests.CYRENO.World
{
	public class LocationTests
	{
		[Fact]
		public void TheCurrentPlaceFollowsTheSavedSceneTagOrALocationSetterAndIsFoundOnEntering()
		{
			using var world = new WorldScene();
			using var data = new GameData().Start();
			// Each place gets the word save, dictionary and furigana save, so its name can carry
			// the link of a known word.
			foreach (var location in new[] { world.Asakusa, world.Ueno, world.Namba })
				foreach (var (field, value) in new (string, object)[] { ("_wordSaveData", data.WordsSaved), ("_dictionary", data.Words), ("_furiganaSaveData", data.Furigana) })
					SerializedFields.Set(location, field, value);
			// With K01051 known, Ueno's name ends with that word as a link.
			data.WordsSaved.UnlockWord("K01051", false);
			var hud = world.NewObject("HUD", false);
			// Kept across scene loads, so the HUD still runs after the forest scene replaces the
			// current one.
			Object.DontDestroyOnLoad(hud);
			world.Add<CurrentLocationSetter>(hud, "Setter", ("_sceneSaveData", world.Scenes.SceneTag), ("_currentLocation", world.CurrentLocation),
				("_currentPrefecture", world.CurrentPrefecture), ("_allLocations", world.Locations));
			world.Add<LocationSaver>(hud, "Saver", ("_savedData", world.Found), ("_currentLocation", world.CurrentLocation));
			var place = Text(world, hud, "CurrentLocationTextView", ("_currentLocation", world.CurrentLocation));
			var prefecture = Text(world, hud, "CurrentPrefectureTextView", ("_currentPrefecture", world.CurrentPrefecture));
			// Shown only while the selected prefecture equals the current one; with no current
			// place yet it is hidden.
			var here = world.Add<global::CYRENO.Scripts.DisplayerAccordingToPrefectureEquality>(hud, "Here",
				("_selectedPrefecture", world.SelectedPrefecture), ("_currentPrefecture", world.CurrentPrefecture)).gameObject;
			var setter = world.Add<LocationSetter>(hud, "NambaGate", ("_location", world.Namba), ("_currentLocation", world.CurrentLocation),
				("_currentPrefecture", world.CurrentPrefecture));
			world.SelectedPrefecture.SetValue(world.Tokyo);
			hud.SetActive(true);
			PlayerLoop.RunFrames(1);
			// No place yet, so both texts are empty.
			Assert.Equal(("", ""), (place.text, prefecture.text));
			Assert.False(here.activeSelf);

			world.Scenes.Loader.LoadScene(world.Scenes.Forest.ScenePath);
			PlayerLoop.RunFrames(2);
			// A tag that matches no place is set after the forest load and leaves Ueno current.
			world.Scenes.SceneTag.UpdateSceneTag("nowhere");

			// The forest is Ueno's scene: Ueno, in Tokyo, is the current place and is found and saved; a tag of no place changes
			// nothing. Ueno is a district, and the word for it is known: its name ends with it.
			Assert.Equal((world.Ueno, world.Tokyo), (world.CurrentLocation.Value, world.CurrentPrefecture.Value));
			Assert.StartsWith("Ueno<link=w:K01051>区", place.text);
			Assert.Equal("Tokyo", prefecture.text);
			// The found save of the current slot lists L1 and L2 once Ueno is found.
			Assert.Equal(new[] { "L1", "L2" }, world.Found.ReadData(world.Scenes.Save.CurrentSlot).L);
			Assert.True(here.activeSelf);

			// Triggering the Namba setter makes Namba current and Osaka its prefecture, which
			// differs from the selected Tokyo and so hides the marker.
			setter.Trigger(null);
			Assert.Equal((world.Namba, world.Osaka), (world.CurrentLocation.Value, world.CurrentPrefecture.Value));
			Assert.Equal(("Namba", "Osaka"), (place.text, prefecture.text));
			Assert.True(world.Found.IsPrefectureFound(world.Osaka));
			Assert.False(here.activeSelf);
		}
	
		[Fact]
		public void ThePrefectureMapMarksItsPlacesLockedUntilFoundAndASelectablePlaceOnceFound()
		{
			using var world = new WorldScene();
			var tooltip = new TooltipPrefab();
			Sprite lockIcon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), devIcon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var marker = Prefabs.Create("Marker");
			marker.AddComponent<RectTransform>();
			marker.AddComponent<ModelContainer>();
			marker.AddComponent<LocationDataContainer>();
			marker.AddComponent<Button>();
			marker.AddComponent<ClickActionButton>();
			// Markers open this tooltip for places that cannot be selected.
			SerializedFields.Set(marker.AddComponent<LocationOnMapViewModelSetter>(), "_tooltip", tooltip.Blueprint);
			foreach (var (field, value) in new (string, object)[] { ("_lockText", GameText.FromText("Not found yet.")), ("_lockIcon", lockIcon),
				("_devText", GameText.FromText("Coming soon.")), ("_developmentIcon", devIcon), ("_locationSavedData", world.Found), ("_selectedLocation", world.SelectedLocation) })
				SerializedFields.Set(marker.GetComponent<LocationOnMapViewModelSetter>(), field, value);
			var map = world.NewObject("PrefectureMap", false);
			// The map's 320 by 320 size is what the instantiator places markers against.
			map.AddComponent<RectTransform>().sizeDelta = new Vector2(320, 320);
			world.Add<PrefabBasedPoolHandler>(map, "Markers", ("_prefab", marker));
			var markers = world.Add<LocationsInPrefectureInstantier>(map, "Markers", ("_selectedPrefecture", world.SelectedPrefecture), ("_mapTransform", map.transform)).gameObject;
			// The pool puts its markers under the instantiator's own object, where the test looks
			// for them.
			SerializedFields.Set(markers.GetComponent<PrefabBasedPoolHandler>(), "_container", markers);
			world.SelectedPrefecture.SetValue(world.Tokyo);
			TooltipModel opened = null;
			using var _ = TooltipManager.Instance.TooltipOpenedObservable.Subscribe(m => opened = m);
			map.SetActive(true);
			// Seven frames for the pool to fill and the markers to take their models.
			PlayerLoop.RunFrames(7);

			// Asakusa (found, a town: named), Ueno (not found) and Tsukiji (in development), each on its square of the map.
			var shown = markers.GetComponentsInChildren<LocationDataContainer>();
			Assert.Equal(new[] { world.Asakusa, world.Ueno, world.Tsukiji }, shown.Select(m => m.Value));
			var asakusa = (RectTransform)shown[0].transform;
			Assert.Equal((new Vector3(-120, 70, 0), new Vector2(50, 50)), (asakusa.localPosition, asakusa.sizeDelta));
			// ClickAction is nulled on both sides because record equality compares the delegate,
			// which differs between instances.
			Assert.Equal(new LocationOnMapViewModel(null, "Asakusa", Vector4.zero) with { ClickAction = null },
				(LocationOnMapViewModel)shown[0].GetComponent<ModelContainer>().ModelProperty.Value with { ClickAction = null });
			// Ueno takes the lock icon, Tsukiji the development icon.
			Assert.Equal(new[] { lockIcon, devIcon }, shown[1..].Select(m => ((LocationOnMapLockedViewModel)m.GetComponent<ModelContainer>().ModelProperty.Value).Image));
			shown[0].GetComponent<Button>().onClick.Invoke();
			Assert.Same(world.Asakusa, world.SelectedLocation.Value);
			shown[1].GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			// A locked marker opens the tooltip with its text 30 units above and leaves the
			// selection on Asakusa.
			Assert.Equal(("Not found yet.", 30f), (opened.Text, opened.VerticalOffset));
			shown[2].GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Coming soon.", opened.Text);
			Assert.Same(world.Asakusa, world.SelectedLocation.Value);

			// Changing the selected prefecture rebuilds the markers: Osaka has only Namba.
			world.SelectedPrefecture.SetValue(world.Osaka);
			PlayerLoop.RunFrames(1);
			Assert.Equal(new[] { world.Namba }, markers.GetComponentsInChildren<LocationDataContainer>().Select(m => m.Value));
		}
	}
}
