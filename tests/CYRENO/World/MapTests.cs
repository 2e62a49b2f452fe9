/*
 * Map tests of the world scene, plus helpers the location tests import. NewScreen and Text build
 * UI screens and text views by type name, and Plain reads a view's text without tags. The first
 * test builds the prefecture list, pins and counters of the map and opens it on the current place.
 * It then follows a locked prefecture, its unlock and a map opened with no current place. The
 * second builds travel buttons on a map screen and checks that each asks through a popup, then
 * loads the place's scene at its spawn point.
 */
using System.Linq;
using System.Text.RegularExpressions;
using InputSystemTools;
using MVVM.Views;
using SceneTools;
using Tests.Popups;
using Tests.InputSystemTools;
using Tests.Tooltips;
using TMPro;
using Tools;
using Tooltips;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.World
{
	public class MapTests
	{
		/// <summary>
		/// A screen on the given stack, with a fresh layer when none is given; SerializedFields.Set
		/// returns its target, so the screen itself is returned.
		/// </summary>
		internal static UIScreen NewScreen(UIScreenStack stack, UIScreenLayer layer = null)
		{
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", layer ?? ScriptableObject.CreateInstance<UIScreenLayer>());
			return SerializedFields.Set(screen, "_stack", stack);
		}

		/// <summary>
		/// Adds a TMP text on a child named after the last part of the view's type name, then the
		/// view found by that name on the same child with the given fields.
		/// </summary>
		internal static TMP_Text Text(WorldScene world, GameObject parent, string view, params (string, object)[] fields)
		{
			var text = world.Add<TextMeshProUGUI>(parent, view.Split('.').Last());
			world.Add(parent, text.name, WorldScene.GameType(view), fields);
			return text;
		}

		/// <summary>
		/// Null for a hidden text, so a hidden counter compares as null; e.g. "&lt;b&gt;1 / 1
		/// &lt;/b&gt;" reads "1 / 1 ".
		/// </summary>
		private static string Plain(TMP_Text text) => text.gameObject.activeSelf ? Regex.Replace(text.text, "<[^>]*>", "") : null;

		[Fact]
		public void TheMapOpensOnTheCurrentPlaceWithItsRowsPinsAndCountersAndALockedPrefectureTellsHowToOpenIt()
		{
			using var world = new WorldScene();
			var tooltip = new TooltipPrefab();
			var actions = InputScene.NewActions();
			// The UI navigator selects rows through this event system.
			world.NewObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			var navigator = world.NewObject("UINavigator", false).AddComponent<UINavigator>();
			SerializedFields.Set(navigator, "_confirmAction", InputScene.Ref(actions, "UI/Submit"));
			SerializedFields.Set(navigator, "_navigationMoveAction", InputScene.Ref(actions, "UI/Navigate"));
			navigator.gameObject.SetActive(true);
			world.CurrentLocation.SetValue(world.Asakusa);
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			// Both screens share one stack and layer; which of them is in the stack shows which
			// view the opener chose.
			UIScreen japan = NewScreen(stack, layer), prefecture = NewScreen(stack, layer);

			var row = Prefabs.Create("PrefectureRow");
			row.AddComponent<ModelContainer>();
			row.AddComponent<RecyclingListViewItem>();
			row.AddComponent<Button>();
			row.AddComponent<ClickActionButton>();
			row.AddComponent<ButtonUINavigationTarget>();
			world.Add<TextMeshProUGUI>(row, "Text");
			world.Add(row, "Text", typeof(ClickActionButton).Assembly.GetType("MVVM.Views.TextView"));
			var map = world.NewObject("Map", false);
			map.AddComponent<RectTransform>().sizeDelta = new Vector2(320, 320);
			world.Add<MapCurrentPrefectureAutoOpener>(map, "Opener", ("_prefectureViewScreen", prefecture), ("_japanViewScreen", japan),
				("_selectedPrefecture", world.SelectedPrefecture), ("_selectedLocation", world.SelectedLocation), ("_currentLocation", world.CurrentLocation));
			world.Add<RecyclingListView>(map, "List").ChildObj = row.GetComponent<RecyclingListViewItem>();
			world.Add<PrefectureListView>(map, "List", ("_gamePrefectures", world.Prefectures), ("_locationsSavedData", world.Found),
				("_selectedPrefecture", world.SelectedPrefecture), ("_currentPrefecture", world.CurrentPrefecture), ("_selectedLocation", world.SelectedLocation),
				("_currentLocation", world.CurrentLocation), ("_locations", world.Locations), ("_tooltip", tooltip.Blueprint),
				("_unlockableText", GameText.FromText("Find a place of this prefecture first.")));
			world.Add<PrefectureListElementSelector>(map, "List", ("_selectedPrefecture", world.SelectedPrefecture));
			var prefecturePin = world.Add<MapPrefecturePinPositioner>(map, "PrefecturePin", ("_prefecture", world.SelectedPrefecture), ("_mapTransform", map.transform));
			var locationPin = world.Add<MapLocationPinPositioner>(map, "LocationPin", ("_relatedLocation", world.SelectedLocation),
				("_currentLocation", world.CurrentLocation), ("_mapTransform", map.transform));
			// Each name yields a pair, the prefecture view then the location view, so the counters
			// run battles, lessons, minigames, quests and races two by two; the location racing
			// view is named RacingGame.
			var counters = new[] { "Battles", "Lessons", "Minigame", "Quest", "Racing" }
				.Zip(new (string, object)[] { ("_battleSavedData", world.Battles), ("_lessonSavedData", world.Lessons), ("_savedData", world.Minigames),
					("_questSavedData", world.Quests), ("_savedData", world.Races) }, (name, save) => new[]
				{
					Text(world, map, "SelectedPrefecture" + name + "View", save, ("_selectedPrefecture", world.SelectedPrefecture)),
					Text(world, map, "CYRENO.Scripts.SelectedLocation" + (name == "Racing" ? "RacingGame" : name) + "View", save, ("_selectedLocation", world.SelectedLocation)),
				}).SelectMany(t => t).ToArray();
			TooltipModel opened = null;
			using var _ = TooltipManager.Instance.TooltipOpenedObservable.Subscribe(m => opened = m);

			map.SetActive(true);
			// Six frames for the opener, the list and the pins to settle.
			PlayerLoop.RunFrames(6);

			// The current place is selected, and Tokyo has a map of its own: the prefecture view opens.
			Assert.Equal((world.Tokyo, world.Asakusa), (world.SelectedPrefecture.Value, world.SelectedLocation.Value));
			Assert.True(prefecture.IsInStack.Value && !japan.IsInStack.Value);
			var rows = map.GetComponentsInChildren<ModelContainer>();
			// The Osaka row shows its number with a lock sprite until one of its places is found.
			Assert.Equal(new[] { "13 - Tokyo", "27 - <sprite name=\"lock\" color=#000000>" }, rows.Select(r => r.GetComponentInChildren<TMP_Text>().text));
			Assert.True(rows[0].GetComponent<ButtonUINavigationTarget>().IsSelected.Value);
			Assert.Equal(new Vector3(-32, 32, 0), prefecturePin.transform.localPosition);
			Assert.Equal(new Vector3(-95, 95, 0), locationPin.transform.localPosition);
			// Stars, lessons, minigames, main quests and races of Tokyo, then of Asakusa; what is all done is in bold.
			Assert.Equal(new[] { "4 / 9 ", "3 / 6 ", "1 / 2 ", "1 / 2 ", "1 / 1 ", "1 / 1 ", "1 / 1 ", "1 / 1 ", "0 / 1 ", "0 / 1 " }, counters.Select(Plain));
			// counters[4], Tokyo's minigames at 1 / 1, is all done and so in bold.
			Assert.Contains("<b>", counters[4].text);

			// Osaka is locked until one of its places is found: its row tells so and selects nothing.
			rows[1].GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Find a place of this prefecture first.", opened.Text);
			Assert.Same(world.Tokyo, world.SelectedPrefecture.Value);
			// Namba is found and the selection cleared before the rows are fetched again.
			world.Found.Unlock(world.Namba);
			world.SelectedPrefecture.SetValue(null);
			PlayerLoop.RunFrames(1);
			rows = map.GetComponentsInChildren<ModelContainer>();
			rows[1].GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);

			// Osaka's default place is its one found place; the counters follow the selection, hiding what a place lacks.
			Assert.Equal("27 - Osaka", map.GetComponentsInChildren<ModelContainer>()[1].GetComponentInChildren<TMP_Text>().text);
			Assert.Equal((world.Osaka, world.Namba), (world.SelectedPrefecture.Value, world.SelectedLocation.Value));
			Assert.Equal(new Vector3(-64, -32, 0), prefecturePin.transform.localPosition);
			// Only Osaka's battle and lesson counters show, at 0 / 0; all the others are hidden.
			Assert.Equal(new[] { "0 / 0 ", null, "0 / 0 ", null, null, null, null, null, null, null }, counters.Select(Plain));

			// Without a current place (a new game), the map opens on Japan with nothing selected.
			map.SetActive(false);
			world.CurrentLocation.SetValue(null);
			map.SetActive(true);
			PlayerLoop.RunFrames(4);
			Assert.True(japan.IsInStack.Value && !prefecture.IsInStack.Value);
			Assert.Equal((null, null), (world.SelectedPrefecture.Value, world.SelectedLocation.Value));
			Assert.False(prefecturePin.gameObject.activeSelf || locationPin.gameObject.activeSelf);
		}
	
		[Fact]
		public void TheTravelButtonsAskThenLoadThePlacesSceneAtItsSpawnPoint()
		{
			using var world = new WorldScene();
			var popup = new PopupPrefab("TravelPopup");
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var map = NewScreen(stack);
			world.CurrentLocation.SetValue(world.Asakusa);
			world.SelectedLocation.SetValue(world.Asakusa);
			world.SelectedPrefecture.SetValue(world.Tokyo);
			world.Carrier.SetCarrier("ferry");
			// Each travel button is made after opening the map screen, with the fields every
			// travel button shares added after its own.
			GameObject Travel<T>(params (string, object)[] fields) where T : Component
			{
				map.Open();
				var go = world.NewObject(typeof(T).Name);
				go.AddComponent<Button>();
				// The teleporter takes the spawn point variable the loaded scene is entered at.
				SerializedFields.Set(go.AddComponent<SceneTeleporter>(), "_spawnPointVariable", world.SpawnPoint);
				var button = go.AddComponent<T>();
				foreach (var (field, value) in fields.Concat(new (string, object)[] { ("_currentLocation", world.CurrentLocation), ("_screenStack", stack),
					("_carrierSavedData", world.Carrier), ("_confirmationPopup", popup.Blueprint), ("_confirmationText", GameText.FromText("Travel to #VALUE?")),
					("_yes", GameText.FromText("Go")), ("_no", GameText.FromText("Stay")) }))
					SerializedFields.Set(button, field, value);
				PlayerLoop.RunFrames(1);
				return go;
			}
			GameObject ToPrefecture() => Travel<global::CYRENO.Scripts.TravelToPrefectureButton>(("_hideIfSelectedPrefectureIsCurrentOne", true),
				("_selectedPrefecture", world.SelectedPrefecture), ("_locationSaveData", world.Found));
			// Clicks the button, checks the popup's question with #VALUE replaced by the place
			// name and its Go and Stay labels, then confirms.
			void Confirm(GameObject button, string question)
			{
				button.GetComponent<Button>().onClick.Invoke();
				PlayerLoop.RunFrames(2);
				var shown = SaveSystemViews.SaveViewsTests.Shown(popup);
				Assert.Equal((question, "Go", "Stay"), (PopupPrefab.Text(shown, "Description"), PopupPrefab.Label(shown, "Confirm"), PopupPrefab.Label(shown, "Cancel")));
				PopupPrefab.Click(shown, "Confirm");
				PlayerLoop.RunFrames(2);
			}

			// Each button hides while its selection is where the player already is.
			var toLocation = Travel<global::CYRENO.Scripts.TravelToLocationButton>(("_hideIfSelectedIsCurrentOne", true), ("_selectedLocation", world.SelectedLocation));
			// Asakusa is both selected and current, and so is Tokyo as prefecture, so both buttons
			// hide.
			Assert.False(toLocation.activeSelf || ToPrefecture().activeSelf);
			world.SelectedLocation.SetValue(world.Ueno);
			Assert.True(toLocation.activeSelf);

			Confirm(toLocation, "Travel to Ueno?");
			// The forest is built once, its tag set, the player placed at spawn point 3, the ferry
			// carrier cleared and the map closed.
			Assert.Equal((1, "forest", 3, ""), (world.Scenes.BuiltCount(world.Scenes.Forest.name), world.Scenes.SceneTag.SceneTag, world.SpawnPoint.Value, world.Carrier.CarrierKey));
			Assert.False(map.IsInStack.Value);

			// From Osaka, Tokyo, whose main place is found, is reached there at the prefecture's own spawn point.
			world.CurrentLocation.SetValue(world.Namba);
			// With Namba current, Tokyo is no longer the current prefecture, so its button shows.
			var toPrefecture = ToPrefecture();
			Assert.True(toPrefecture.activeSelf);
			Confirm(toPrefecture, "Travel to Tokyo?");
			// Travelling to Tokyo loads the town at spawn point 5.
			Assert.Equal((1, "town", 5), (world.Scenes.BuiltCount(world.Scenes.Town.name), world.Scenes.SceneTag.SceneTag, world.SpawnPoint.Value));
		}
	}
}
