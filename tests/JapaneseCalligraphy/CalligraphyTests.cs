/*
 * Checks how character strokes are drawn into the shared drawer's displayers, animated, labelled
 * and fed from data containers. Each test starts from CalligraphyDrawer.Fresh, builds a small
 * object tree with the view under test, and sets data or calls the drawer. It then checks the
 * displayers' stroke data, pooled meshes and the (index, speed) runs that AnimateObservable
 * reports. Tests that subscribe dispose the subscription, because the drawer outlives the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using JapaneseCalligraphy;
using JapaneseCalligraphy.View;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.JapaneseCalligraphy
{
	public class CalligraphyTests
	{
		/// <summary>
		/// The slot type is a non-public nested type, so it is found by reflection and created with
		/// Activator. Its image shows the given texture and its content object is returned for
		/// checks.
		/// </summary>
		private static object NewCharacterSlot(Texture texture, out GameObject content)
		{
			var slotType = typeof(CharacterStrokeImageView).GetNestedType("Character", System.Reflection.BindingFlags.NonPublic);
			var slot = Activator.CreateInstance(slotType);
			content = new GameObject("Content");
			var image = content.AddComponent<RawImage>();
			image.texture = texture;
			slotType.GetField("CharacterImage").SetValue(slot, image);
			slotType.GetField("Content").SetValue(slot, content);
			return slot;
		}

		[Fact]
		public void SelectedKanaDigraphIsDrawnOneKanaPerImageAndAKanjiInTheFirst()
		{
			var drawer = CalligraphyDrawer.Fresh();
			var first = CalligraphyDrawer.Displayer(0);
			var second = CalligraphyDrawer.Displayer(1);
			var root = new GameObject("Popup");
			var data = root.AddComponent<JapaneseCharacterDataContainer>();
			var viewGo = new GameObject("Strokes");
			viewGo.SetActive(false);
			viewGo.transform.SetParent(root.transform);
			var view = viewGo.AddComponent<CharacterStrokeImageView>();
			// The view stays inactive while both slots and _animateByDefault are injected.
			SerializedFields.Set(view, "_firstCharacter", NewCharacterSlot(CalligraphyDrawer.Texture(first), out _));
			SerializedFields.Set(view, "_secondCharacter", NewCharacterSlot(CalligraphyDrawer.Texture(second), out var secondContent));
			SerializedFields.Set(view, "_animateByDefault", false);
			viewGo.SetActive(true);
			PlayerLoop.RunFrames(1);

			// The digraph きゃ is split: き goes to the first displayer and ゃ to the second, whose
			// content is shown.
			data.SetValue(new Kana("きゃ"));
			Assert.Equal("き", first.CharacterStrokes.Value.character);
			Assert.Equal("ゃ", second.CharacterStrokes.Value.character);
			Assert.True(secondContent.activeSelf);
			// One mesh per stroke, each a step further in z.
			var strokes = CalligraphyDrawer.Active(first, "Strokes").OrderBy(s => s.transform.localPosition.z).ToArray();
			Assert.Equal(2, strokes.Length);
			// Stroke i sits at z = i * ZDelta, so き's two strokes sit at 0 and ZDelta.
			Assert.Equal(new[] { 0f, CalligraphyDrawer.Parameters.ZDelta }, strokes.Select(s => s.transform.localPosition.z));
			Assert.All(strokes, s => Assert.NotEmpty(s.GetComponent<MeshFilter>().mesh.vertices));
			// Trace: the first stroke "M10,20 L50,20" ends at (50, 20), which appears in the mesh
			// as (50, -20, 0) with y negated.
			Assert.Equal(new Vector3(50, -20, 0), strokes[0].GetComponent<MeshFilter>().mesh.vertices.Last());

			// A kanji uses only the first displayer: the second displayer's strokes are cleared
			// and its content is hidden.
			data.SetValue(new Kanji('一'));
			Assert.Equal("一", first.CharacterStrokes.Value.character);
			Assert.Null(second.CharacterStrokes.Value);
			Assert.False(secondContent.activeSelf);
			Assert.Single(CalligraphyDrawer.Active(first, "Strokes"));
			Assert.Empty(CalligraphyDrawer.Active(second, "Strokes"));

			Object.Destroy(root);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void AnimationRevealsEachStrokeThenHandsOverToTheNextDisplayer()
		{
			var drawer = CalligraphyDrawer.Fresh();
			var first = CalligraphyDrawer.Displayer(0);
			// Each AnimateObservable notification is recorded as its displayer index and speed
			// multiplier.
			var runs = new List<(int index, float speedMultiplier)>();
			var subscription = drawer.AnimateObservable.Subscribe(runs.Add);
			var visible = new GameObject("Visible");
			var visibleData = visible.AddComponent<ReactiveBoolDataContainer>();
			// The switcher writes the visibility into visibleData; Animate sets it to true.
			var switcher = visible.AddComponent<CharacterVisibilitySwitcher>();
			SerializedFields.Set(switcher, "_data", visibleData);
			PlayerLoop.RunFrames(1);

			drawer.DrawKana("き", CalligraphyDrawer.Texture(first), false);
			drawer.DrawKana("ゃ", CalligraphyDrawer.Texture(CalligraphyDrawer.Displayer(1)), false);
			drawer.Animate(0, 2f);
			Assert.True(visibleData.Value);
			// A mask per segment: 1 on the first stroke, 2 on the second.
			var masks = CalligraphyDrawer.Active(first, "Masks").Select(m => m.GetComponent<MeshFilter>().mesh).ToArray();
			// Trace: き has one segment on stroke 1 and two on stroke 2, which gives 3 masks on the
			// first displayer.
			Assert.Equal(3, masks.Length);
			PlayerLoop.RunFrames(1);
			// After one frame the last mask's vertices 0 and 1 differ, so its animation is under
			// way.
			Assert.NotEqual(masks[2].vertices[1], masks[2].vertices[0]);
			Assert.Equal(new[] { (0, 2f) }, runs);

			// After 200 frames every mask has vertex 0 on vertex 1 and vertex 2 on vertex 3.
			PlayerLoop.RunFrames(200);
			Assert.All(masks, m =>
			{
				Assert.Equal(m.vertices[1], m.vertices[0]);
				Assert.Equal(m.vertices[3], m.vertices[2]);
			});
			// The first displayer hands over to the second, the second to a third that does not exist.
			Assert.Equal(new[] { (0, 2f), (1, 1f), (2, 1f) }, runs);

			subscription.Dispose();
			Object.Destroy(visible);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ReplayButtonRestartsTheAnimationAtItsSpeed()
		{
			var drawer = CalligraphyDrawer.Fresh();
			var runs = new List<(int index, float speedMultiplier)>();
			var subscription = drawer.AnimateObservable.Subscribe(runs.Add);
			var go = new GameObject("Replay");
			var button = go.AddComponent<Button>();
			var replay = go.AddComponent<CharacterReplayAnimationButton>();
			SerializedFields.Set(replay, "_speedMultiplier", 3f);
			PlayerLoop.RunFrames(1);

			// The click goes straight through onClick, without pointer input.
			button.onClick.Invoke();
			// With nothing drawn each displayer hands over at once, inside the first run's notification.
			Assert.Contains((0, 3f), runs);
			// Trace: the runs are index 0 at speed 3, then 1 and 2 as each displayer hands over, 3
			// in all.
			Assert.Equal(3, runs.Count);

			subscription.Dispose();
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ControlPointsAreShownWithPointAndStrokeLabels()
		{
			var drawer = CalligraphyDrawer.Fresh();
			var first = CalligraphyDrawer.Displayer(0);
			// Drawing alone leaves control points hidden.
			drawer.DrawKana("き", CalligraphyDrawer.Texture(first), false);
			Assert.Empty(CalligraphyDrawer.Active(first, "ControlPoints"));

			drawer.ShowControlPoints(true);
			var points = CalligraphyDrawer.Active(first, "ControlPoints");
			// Each label reads "point,stroke": き's first stroke has 2 points and its second has 3,
			// giving 5 labels.
			Assert.Equal(new[] { "1,1", "2,1", "1,2", "2,2", "3,2" }, points.Select(p => p.GetComponentInChildren<TMP_Text>().text));
			// The label sits on the point with y up; the circle around it starts r to its right.
			Assert.Equal(new Vector3(50, -20, 0), points[1].transform.GetChild(0).localPosition);
			// points[1] is (50, 20) of stroke 1; with y negated and the radius added to x, the
			// circle mesh starts at (50 + radius, -20, 0).
			Assert.Equal(new Vector3(50 + CalligraphyDrawer.Parameters.ControlPointRadius, -20, 0), points[1].GetComponent<MeshFilter>().mesh.vertices[0]);
			Assert.All(points, p => Assert.NotEmpty(p.GetComponent<MeshFilter>().mesh.vertices));

			// Turning control points off deactivates every pooled point.
			drawer.ShowControlPoints(false);
			Assert.Empty(CalligraphyDrawer.Active(first, "ControlPoints"));
		}

		[Fact]
		public void KanjiFromAStringContainerIsDrawnAndAnimated()
		{
			var drawer = CalligraphyDrawer.Fresh();
			var first = CalligraphyDrawer.Displayer(0);
			var runs = new List<(int index, float speedMultiplier)>();
			var subscription = drawer.AnimateObservable.Subscribe(runs.Add);
			var root = new GameObject("Kanji");
			// No fields are injected: the view is expected to use the string container on its
			// parent and the RawImage on its child.
			var data = root.AddComponent<ReactiveStringDataContainer>();
			var viewGo = new GameObject("View");
			viewGo.transform.SetParent(root.transform);
			var imageGo = new GameObject("Image");
			imageGo.transform.SetParent(viewGo.transform);
			imageGo.AddComponent<RawImage>().texture = CalligraphyDrawer.Texture(first);
			viewGo.AddComponent<KanjiStrokeImageView>();

			// The kanji is drawn and its run (0, 1) is reported as soon as the value is set,
			// without running a frame.
			data.SetValue("一");
			Assert.Equal("一", first.CharacterStrokes.Value.character);
			Assert.Equal((0, 1f), runs[0]);

			// A kanji with no stroke data clears the image.
			data.SetValue("二");
			// The stroke data is null and the first displayer has no active stroke meshes left.
			Assert.Null(first.CharacterStrokes.Value);
			Assert.Empty(CalligraphyDrawer.Active(first, "Strokes"));

			subscription.Dispose();
			Object.Destroy(root);
			PlayerLoop.RunFrames(1);
		}
	}
}
