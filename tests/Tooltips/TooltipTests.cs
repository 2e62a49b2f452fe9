/*
 * Tests TooltipDisplayer without input devices. TooltipPrefab.Create gives a builder bound to a
 * fresh displayer at a chosen pointer position, and the builder's setters fill the model before
 * Show. The tests check the screen's stack state, which views are shown, the panel's pivot,
 * position and alignment for each side of the screen, replacement versus sub tooltips, sound
 * playback and link formatting. Each test destroys its displayer at the end.
 */
using System.Collections.Generic;
using TMPro;
using Tools.Interfaces;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Tooltips.TooltipPrefab;

namespace Tests.Tooltips
{
	/// <summary>
	/// A sound that records where it was played.
	/// </summary>
	internal sealed class RecordingSound : IPlayableAudio
	{
		/// <summary>
		/// Gets one entry per play, in order, so both the count and the source used can be checked.
		/// </summary>
		public readonly List<AudioSource> PlayedOn = new List<AudioSource>();

		/// <summary>
		/// Reporting audio on every call means the sound handler always has something to play.
		/// </summary>
		public bool HasAudio() => true;

		public void PlayAudio(AudioSource audioSource) => PlayedOn.Add(audioSource);
	}

	public class TooltipTests
	{
		private static TooltipDisplayer NewDisplayer()
			=> new GameObject("TooltipManager").AddComponent<TooltipDisplayer>();

		[Fact]
		public void ATooltipOpensAtThePointerWithItsTitleTextAndImage()
		{
			var prefab = new TooltipPrefab();
			var displayer = NewDisplayer();
			var sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);

			var tooltip = Create(displayer, prefab.Blueprint, new Vector2(200f, 300f))
				.SetTitle("Potion")
				.SetText("Heals 20 HP.")
				.SetImage(sprite)
				.Show();
			// The screen opens two frames later.
			PlayerLoop.RunFrames(1);
			Assert.False(prefab.Screen.IsInStack.Value);
			PlayerLoop.RunFrames(3);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.True(IsShown(tooltip, "Content"));
			Assert.Equal("Potion", Text(tooltip, "Title"));
			Assert.Equal("Heals 20 HP.", Text(tooltip, "Text"));
			Assert.True(IsShown(tooltip, "Image"));
			Assert.Same(sprite, Find(tooltip, "Image").GetComponent<Image>().sprite);
			// No subtext was set, so that view stays hidden.
			Assert.False(IsShown(tooltip, "SubText"));
			// Left third and lower half of a 1920x1080 screen: it grows right and up, 60 px above the click.
			var panel = (RectTransform)Find(tooltip, "Panel").transform;
			Assert.Equal(new Vector2(0f, 0f), panel.pivot);
			Assert.Equal(new Vector3(200f, 360f, 0f), panel.position);
			Assert.Equal(TextAnchor.UpperLeft, Find(tooltip, "Panel").GetComponent<HorizontalLayoutGroup>().childAlignment);
			Object.Destroy(displayer.gameObject);
		}

		/// <summary>
		/// The pointer at (1800, 1000) is right and high on the screen, so the pivot flips to (1,
		/// 1) and the text aligns upper right. The vertical offset of 25 is subtracted from the
		/// click height: 1000 - 25 = 975.
		/// </summary>
		[Fact]
		public void ATooltipHighOnTheRightGrowsLeftAndDown()
		{
			var prefab = new TooltipPrefab();
			var displayer = NewDisplayer();

			var tooltip = Create(displayer, prefab.Blueprint, new Vector2(1800f, 1000f))
				.SetText("Short")
				.SetVerticalOffset(25f)
				.Show();
			PlayerLoop.RunFrames(4);

			var panel = (RectTransform)Find(tooltip, "Panel").transform;
			Assert.Equal(new Vector2(1f, 1f), panel.pivot);
			Assert.Equal(new Vector3(1800f, 975f, 0f), panel.position);
			Assert.Equal(TextAnchor.UpperRight, Find(tooltip, "Panel").GetComponent<HorizontalLayoutGroup>().childAlignment);
			// No title, no image: both hidden.
			Assert.False(IsShown(tooltip, "Title"));
			Assert.False(IsShown(tooltip, "Image"));
			Object.Destroy(displayer.gameObject);
		}

		/// <summary>
		/// Opening the second tooltip removes the first from its stack. A sub tooltip opens
		/// alongside the current one, leaving it in place.
		/// </summary>
		[Fact]
		public void ANewTooltipClosesTheOpenOneButASubTooltipDoesNot()
		{
			var first = new TooltipPrefab("First");
			var second = new TooltipPrefab("Second");
			var sub = new TooltipPrefab("Sub");
			var displayer = NewDisplayer();
			var opened = new List<string>();
			displayer.TooltipOpenedObservable.Subscribe(model => opened.Add(model.Tag));

			Create(displayer, first.Blueprint, Vector2.zero).SetText("one").SetTag("first").Show();
			PlayerLoop.RunFrames(4);
			Create(displayer, second.Blueprint, Vector2.zero).SetText("two").SetTag("second").Show();
			PlayerLoop.RunFrames(4);

			Assert.False(first.Screen.IsInStack.Value);
			Assert.True(second.Screen.IsInStack.Value);

			var subTooltip = Create(displayer, sub.Blueprint, Vector2.zero).SetText("three").SetSubText("more").SetIsSubTooltip(true).Show();
			PlayerLoop.RunFrames(4);

			Assert.True(second.Screen.IsInStack.Value);
			Assert.True(sub.Screen.IsInStack.Value);
			Assert.Equal("more", Text(subTooltip, "SubText"));
			// The sub tooltip had no SetTag, so its model reports the tag none.
			Assert.Equal(new[] { "first", "second", "none" }, opened);

			// CloseAll removes both the open tooltip and its sub tooltip within two frames.
			displayer.CloseAll();
			PlayerLoop.RunFrames(2);
			Assert.False(second.Screen.IsInStack.Value);
			Assert.False(sub.Screen.IsInStack.Value);
			Object.Destroy(displayer.gameObject);
		}

		/// <summary>
		/// The sound plays on the AudioSource of the Sound child. After CloseAll, reopening the
		/// same prefab plays it again, so it plays once per opening.
		/// </summary>
		[Fact]
		public void ATooltipPlaysItsSoundEachTimeItOpens()
		{
			var prefab = new TooltipPrefab();
			var displayer = NewDisplayer();
			var sound = new RecordingSound();

			var tooltip = Create(displayer, prefab.Blueprint, Vector2.zero).SetText("Ding").SetAudio(sound).Show();
			PlayerLoop.RunFrames(4);

			var source = Find(tooltip, "Sound").GetComponent<AudioSource>();
			Assert.Equal(new[] { source }, sound.PlayedOn);

			displayer.CloseAll();
			PlayerLoop.RunFrames(2);
			Create(displayer, prefab.Blueprint, Vector2.zero).SetText("Ding").SetAudio(sound).Show();
			PlayerLoop.RunFrames(4);
			Assert.Equal(2, sound.PlayedOn.Count);
			Object.Destroy(displayer.gameObject);
		}

		[Fact]
		public void TooltipTagsInATextBecomeStyledLinksToTheirKey()
		{
			var formatter = ScriptableObject.CreateInstance<TooltipLinkFormatter>();

			string formatted = formatter.ProcessString("Your <tooltip key=hp>HP</tooltip> and <tooltip key=mp_max>max MP</tooltip>.");

			// Each tag becomes a link whose ID is the link prefix plus the key, with the visible
			// text wrapped in the Tooltip style.
			Assert.Equal("Your <link=localization-hp><style=Tooltip>HP</style></link> and <link=localization-mp_max><style=Tooltip>max MP</style></link>.", formatted);
			var text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
			text.text = formatted;
			text.ForceMeshUpdate();
			// TMP parses two links. The link text is the visible words only, without the style
			// tags.
			Assert.Equal(2, text.textInfo.linkInfo.Length);
			Assert.Equal(TooltipLinkFormatter.LinkPrefix + "hp", text.textInfo.linkInfo[0].GetLinkID());
			Assert.Equal("max MP", text.textInfo.linkInfo[1].GetLinkText());
			Object.Destroy(text.gameObject);
		}
	}
}
