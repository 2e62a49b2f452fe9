/*
 * Checks the loading screen. TipDataContainer picks a tip from the saved lesson progress and the
 * current location, TipText shows its text, and TipImageView shows its image or hides itself.
 * Progress only reaches the screen when the save slot is loaded again.
 */
using System.Linq;
using Tests.CYRENO;
using Tests.SaveSystem;
using Tests.Tips;
using Tips;
using Tips.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.TipsViews
{
	public class TipsViewsTests
	{
		// The default tip (with its image), a tip of prefecture 1 from its second group on, one of prefecture 2.
		private const string Table = "Key\tPrefecture\tGroup\tOnlyInPrefecture\tTipEnglish\tTipFrench\n" +
			"1\t0\t0\t0\tRest at the inn.\t\n3\t1\t2\t1\tTrains are fast.\t\n5\t2\t0\t0\tBuy a map.\t\n";

		[Fact]
		public void TheLoadingScreenShowsTheTipOfThePlayersProgressAndHidesAMissingImage()
		{
			using var tips = new TipsScene(Table);
			// GameData and SaveScene are shared test scenes that supply the lesson and word saves
			// and the save manager.
			using var data = new GameData().Start();
			using var save = new SaveScene();
			// A fresh default value, so the lessons save starts with no completed lessons.
			SerializedFields.Set(data.LessonsSaved, "_defaultValue", new SerializableLessonsSavedData());
			// Adds the lessons and words saves to the list that the manager loads with the slot.
			save.List.SetValue(save.List.Value.Concat(new global::SaveSystem.BasicSaveData[] { data.LessonsSaved, data.WordsSaved }).ToArray());
			var location = ScriptableObject.CreateInstance<LocationDataReactiveDataHolder>();
			// The current location lies in the prefecture with index 1.
			location.SetValue(SerializedFields.Set(ScriptableObject.CreateInstance<LocationData>(), "_prefecture",
				SerializedFields.Set(ScriptableObject.CreateInstance<PrefectureData>(), "_index", 1)));

			// The screen stays inactive until the text and image children are attached.
			var screen = save.NewObject("LoadingScreen", false);
			var container = screen.AddComponent<TipDataContainer>();
			SerializedFields.Set(container, "_wordSavedData", data.WordsSaved);
			SerializedFields.Set(container, "_tipsData", tips.Dictionary);
			SerializedFields.Set(container, "_currentLocation", location);
			var text = new GameObject("Tip", typeof(TextMeshProUGUI)).AddComponent<TipText>().GetComponent<TMP_Text>();
			var image = new GameObject("Image", typeof(Image)).AddComponent<TipImageView>().gameObject;
			text.transform.SetParent(screen.transform);
			image.transform.SetParent(screen.transform);
			screen.SetActive(true);
			save.Start();
			data.LessonsSaved.CompleteLesson(data.WordLessons[0]);
			// Loading the slot again pushes the new progress to the container, which picks a tip
			// again.
			save.Manager.LoadSaveSlot(save.CurrentSlot);

			// The first group of prefecture 1 learnt: the tip of its second group waits; the default shows, with its image.
			Assert.Equal("Rest at the inn.", text.text);
			Assert.True(image.activeSelf);
			Assert.Same(tips.InnImage, image.GetComponent<Image>().sprite);

			data.LessonsSaved.CompleteLesson(data.WordLessons[1]);
			save.Manager.LoadSaveSlot(save.CurrentSlot);

			Assert.Equal("Trains are fast.", text.text);
			// Tip 3 has no image entry, so the image object is hidden rather than left with the
			// inn sprite.
			Assert.False(image.activeSelf);
		}
	}
}
