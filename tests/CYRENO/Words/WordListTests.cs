using System;
using System.Linq;
using Graph;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static LearningStatus;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class WordListTests
	{
		private static void Click(Component component)
		{
			PointerInput.Click(component.gameObject);
			PlayerLoop.RunFrames(2);
		}

		[Fact]
		public void TheWordListSearchesFiltersCountsAndExportsTheStats()
		{
			using var scene = new WordsScene().Start();
			var screen = scene.Learnt().NewWordList(new[] { Difficult, NotDiscovered }, new[] { scene.Data.Tags.Get("Geography"), scene.Data.Tags.Get("Food") }, new[] { 5, 3 });

			// The unlocked words, the last discovered first, the first one selected.
			Assert.Equal(new[] { "K00301", "K00076", "K00048", "K00135", "K00300", "K00004", "K00101", "K00001" }, screen.Words);
			Assert.Equal(("8 results", "K00301"), (screen.Count.text, screen.List.SelectedWord.Value.Key));
			Assert.Equal(new[] { "町田", "町", "行きます" }, screen.Root.GetComponentsInChildren<DictionaryEntryWordTextView>().Take(3).Select(t => t.GetComponent<TMPro.TMP_Text>().text));
			// Only the learning statuses, tags and mastery levels of the listed words are offered; a status shows its label and icon.
			foreach (var toggles in new Component[][] { screen.Statuses, screen.Tags, screen.Masteries })
				Assert.Equal(new[] { true, false }, toggles.Select(t => t.gameObject.activeSelf));
			var difficult = screen.Statuses[0];
			Assert.Equal("Difficult", difficult.GetComponentInChildren<LearningStatusLabelText>().GetComponent<TMPro.TMP_Text>().text);
			var icon = difficult.GetComponentInChildren<LearningStatusImageView>().GetComponent<Image>();
			Assert.Equal(("Difficult", true), (icon.material.name, icon.enabled));

			// Typed searches: any case, meanings and romaji.
			foreach (var search in new[] { "GO", "iku" })
			{
				screen.Search.text = search;
				PlayerLoop.RunFrames(1);
				Assert.Equal(new[] { "K00048" }, screen.Words);
				Assert.Equal("1 results", screen.Count.text);
			}
			screen.Search.text = "";
			Click(screen.Tags[0]);
			Assert.Equal(new[] { "K00076" }, screen.Words);
			Click(screen.Tags[0]);
			Click(difficult);
			Assert.Equal(new[] { "K00004" }, screen.Words);
			Click(difficult);
			Click(screen.Masteries[0]);
			Assert.Equal(new[] { "K00001" }, screen.Words);

			// The selected word's graph: its mastery after each review, under the mastery line.
			var series = screen.Axis.DrawSeries.Cast<LineChartSerie>().Select(s => s.Serie).ToArray();
			Assert.Equal(5, ((UniqueYValueSerie)series[0]).Value);
			Assert.Equal(new[] { 0, 1.2, 2.2, 3.2, 4.2, 5.2 }, ((TimeSerie)series[1]).YValues.Select(v => Math.Round(v, 2)));
			// No word selected: the mastery of all four words over time.
			screen.Unselect.onClick.Invoke();
			series = screen.Axis.DrawSeries.Cast<LineChartSerie>().Select(s => s.Serie).ToArray();
			Assert.Equal(20, ((UniqueYValueSerie)series[0]).Value);
			Assert.Equal(6.2, Math.Round(((TimeSerie)series[1]).YValues.Last(), 2));
			Assert.False(screen.NoData.activeSelf);
			screen.List.SelectWord(scene.Data.Words.Get("K00048"));
			Assert.True(screen.NoData.activeSelf);

			// The counters: mastery points, and the words of each status in the stats dropdown.
			Assert.Equal("7", screen.MasteryPoints.text);
			Assert.Equal(new[] { "All (4)", "Difficult (1)", "ToReviewToday (2)", "New (1)", "Mastered (1)", "Learning (2)" },
				screen.Statistics.options.Select(o => o.text));

			// The export: one ";" row a learnt word, mailed by the player's mail client.
			screen.Export.onClick.Invoke();
			var url = Application.OpenedUrls.Last();
			Assert.StartsWith("mailto:?subject=", url);
			Assert.Contains(Uri.EscapeDataString("Stats of Player - "), url);
			var rows = Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6)).Split(Environment.NewLine);
			Assert.Equal("word;altDef;unlocked;lastReview;mastery;isDifficult;isMastered;nReviews;nMistakes", rows[0]);
			string Day(double daysAgo) => DateTime.UtcNow.AddDays(-daysAgo).ToInvariantShortString();
			Assert.Contains($"です;;{Day(40)};{Day(9)};5.20;False;True;5;0", rows);
			Assert.Contains($"は;;{Day(10)};{Day(5)};0.00;True;False;3;2", rows);
			// A word never reviewed has no last review.
			Assert.Contains($"行きます;;{Day(0)};;0.00;False;False;0;0", rows);
		}
	}
}
