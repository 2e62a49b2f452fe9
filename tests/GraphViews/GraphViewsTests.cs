using System;
using System.Globalization;
using System.Linq;
using Graph;
using Graph.Examples;
using Graph.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.UITools.UIScene;

namespace Tests.GraphViews
{
	public class GraphViewsTests : IDisposable
	{
		private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
		private GameObject _root;

		public GraphViewsTests()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		public void Dispose()
		{
			CultureInfo.CurrentCulture = _culture;
			if (_root != null)
				UnityEngine.Object.DestroyImmediate(_root);
		}

		/// A line chart as the 081 stats screen holds it: the axis data on the chart, the drawer (200 x 100) under it.
		private (AxisDataContainer axis, LineChartDrawer drawer) LineChart()
		{
			_root = NewCanvas();
			var axis = _root.AddComponent<AxisDataContainer>();
			var drawer = NewUIObject("Drawer", _root.transform, new Vector2(200f, 100f)).AddComponent<LineChartDrawer>();
			return (axis, drawer);
		}

		[Fact]
		public void LineChartDrawsDateAndNumberSeriesScaledToTheLimitsOfAllSeries()
		{
			var (axis, drawer) = LineChart();
			var dates = new[] { new DateTime(2025, 1, 1), new DateTime(2025, 1, 2), new DateTime(2025, 1, 4) };
			axis.Axis.LineChart(dates, new[] { 10.0, 40.0, 25.0 }, Color.red, 4f);
			axis.Axis.HLine(30.0, Color.green, 2f);

			PlayerLoop.RunFrames(1);

			var mesh = drawer.GetComponent<CanvasRenderer>();
			// Two segments of the date line and one of the horizontal line, four vertices each.
			Assert.Equal(12, mesh.vertices.Count);
			// X runs over the dates (1 to 4 January), Y over 10..40 (both series): the first point is the
			// bottom-left corner of the rect (pivot in the centre), 2 January at 40 a third across, at the top.
			AssertNear(new Vector2(-100f, -50f), Middle(mesh, 0));
			AssertNear(new Vector2(200f / 3f - 100f, 50f), Middle(mesh, 2));
			AssertNear(new Vector2(100f, 0f), Middle(mesh, 6));
			Assert.Equal((Color32)Color.red, mesh.vertices[0].color);
			// The horizontal line crosses the whole X range at 30, 2/3 of the way up.
			AssertNear(new Vector2(-100f, 100f * (20f / 30f) - 50f), Middle(mesh, 8));
			AssertNear(new Vector2(100f, 100f * (20f / 30f) - 50f), Middle(mesh, 10));
			Assert.Equal(2f, Vector3.Distance(mesh.vertices[8].position, mesh.vertices[9].position), 3);
			Assert.Equal((Color32)Color.green, mesh.vertices[8].color);
		}

		[Fact]
		public void LineChartRedrawsWhenTheSeriesChange()
		{
			var (axis, drawer) = LineChart();
			axis.Axis.LineChart(new[] { 0.0, 1.0, 2.0 }, new[] { 0.0, 1.0, 0.0 }, Color.white);
			PlayerLoop.RunFrames(1);
			var mesh = drawer.GetComponent<CanvasRenderer>();
			Assert.Equal(8, mesh.vertices.Count);

			// Points are joined in X order: the series is drawn from its lowest X, whatever the order given.
			axis.Axis.Clear();
			axis.Axis.LineChart(new[] { 4.0, 2.0 }, new[] { 1.0, 3.0 }, Color.white);
			PlayerLoop.RunFrames(1);

			Assert.Equal(4, mesh.vertices.Count);
			AssertNear(new Vector2(-100f, 50f), Middle(mesh, 0));
			AssertNear(new Vector2(100f, -50f), Middle(mesh, 2));

			// A series put in the place of another is drawn at once.
			axis.Axis.LineChart(new[] { 4.0, 2.0, 3.0 }, new[] { 1.0, 3.0, 2.0 }, Color.white, index: 0);
			PlayerLoop.RunFrames(1);
			Assert.Equal(8, mesh.vertices.Count);
		}

		[Fact]
		public void AOneValueChartIsWidenedByHalfAUnitAroundItsValue()
		{
			var (axis, drawer) = LineChart();
			axis.Axis.HLine(7.0, Color.white, 2f);

			PlayerLoop.RunFrames(1);

			// No X values: X runs 0..1; Y 6.5..7.5, so the line is across the middle of the rect.
			var mesh = drawer.GetComponent<CanvasRenderer>();
			Assert.Equal(4, mesh.vertices.Count);
			AssertNear(new Vector2(-100f, 0f), Middle(mesh, 0));
			AssertNear(new Vector2(100f, 0f), Middle(mesh, 2));
		}

		[Fact]
		public void ASeriesWithUnpairedValuesIsNotDrawnButStillSetsTheLimits()
		{
			var (axis, drawer) = LineChart();
			axis.Axis.LineChart(new[] { 0.0, 1.0, 2.0 }, new[] { 5.0, 6.0 }, Color.white);
			axis.Axis.LineChart(new[] { 0.0, 1.0 }, new[] { 0.0, 10.0 }, Color.white);

			PlayerLoop.RunFrames(1);

			var mesh = drawer.GetComponent<CanvasRenderer>();
			Assert.Equal(4, mesh.vertices.Count);
			// X reaches 2 because of the skipped series: the drawn one ends halfway across.
			AssertNear(new Vector2(-100f, -50f), Middle(mesh, 0));
			AssertNear(new Vector2(0f, 50f), Middle(mesh, 2));
		}

		[Fact]
		public void TheExampleChartDrawsTenDaysOfRandomValuesAndALineAtFifty()
		{
			_root = NewUIObject("Canvas", null, new Vector2(800f, 600f));
			_root.SetActive(false);
			_root.AddComponent<Canvas>();
			var example = _root.AddComponent<LineChartTestGraphDrawer>();
			SerializedFields.Set(example, "_color", Color.cyan);
			SerializedFields.Set(example, "_hLineColor", Color.red);
			var drawer = NewUIObject("Drawer", _root.transform, new Vector2(200f, 100f)).AddComponent<LineChartDrawer>();
			var axis = _root.GetComponent<AxisDataContainer>();
			var before = DateTime.Now;
			_root.SetActive(true);

			PlayerLoop.RunFrames(1);

			Assert.Equal(2, axis.DrawSeries.Count);
			var line = (LineChartSerie)axis.DrawSeries[0];
			var serie = Assert.IsType<TimeSerie>(line.Serie);
			Assert.Equal(10, serie.XValues.Length);
			Assert.Equal(Color.cyan, serie.Color);
			Assert.Equal(10f, line.Thickness);
			Assert.True(serie.XValues[0] >= before.AddSeconds(-1).ToOADate());
			Assert.All(serie.XValues.Zip(serie.XValues.Skip(1), (a, b) => b - a), step => Assert.Equal(1.0, step, 6));
			Assert.All(serie.YValues, v => Assert.True(v >= 0 && v <= 100 && v == Math.Floor(v), $"value {v}"));
			var hLine = (LineChartSerie)axis.DrawSeries[1];
			Assert.Equal(new[] { 50.0 }, ((IYValues)hLine.Serie).YValues);
			Assert.Equal(Color.red, hLine.Serie.Color);
			Assert.Equal(5f, hLine.Thickness);
			// Nine segments of the date line, one of the line at 50.
			Assert.Equal(40, drawer.GetComponent<CanvasRenderer>().vertices.Count);

			// Generating again replaces the data rather than adding to it.
			example.Generate();
			PlayerLoop.RunFrames(1);
			Assert.Equal(2, axis.DrawSeries.Count);
			Assert.Equal(40, drawer.GetComponent<CanvasRenderer>().vertices.Count);
		}

		/// A pie chart as the 081 mastery overview holds it: the data on the chart, one slice (200 x 200) per
		/// value with its label, and one legend entry per slice.
		private (PieChartElementView[] slices, TMP_Text[] labels, Image[] legends) PieChart(double[] values, Material[] materials, bool percent)
		{
			_root = NewUIObject("Canvas", null, new Vector2(800f, 600f));
			_root.SetActive(false);
			_root.AddComponent<Canvas>();
			var container = _root.AddComponent<PieChartDataContainer>();
			SerializedFields.Set(container, "_labelsInPercent", percent);
			var setter = _root.AddComponent<PieChartDataSetter>();
			SerializedFields.Set(setter, "_data", values);
			SerializedFields.Set(setter, "_materials", materials);
			// Slices take their index from their order under their parent, so they have a parent of their own.
			var pie = NewUIObject("Pie", _root.transform, new Vector2(200f, 200f)).transform;
			var legendList = NewUIObject("Legend", _root.transform, new Vector2(100f, 100f)).transform;
			var slices = new PieChartElementView[values.Length];
			var labels = new TMP_Text[values.Length];
			var legends = new Image[values.Length];
			for (var i = 0; i < values.Length; i++)
			{
				slices[i] = NewUIObject("Slice" + i, pie, new Vector2(200f, 200f)).AddComponent<PieChartElementView>();
				var labelGo = NewUIObject("Label", slices[i].transform, new Vector2(60f, 20f));
				labels[i] = labelGo.AddComponent<TextMeshProUGUI>();
				labelGo.AddComponent<PieChartElementLabelView>();
				var legendGo = NewUIObject("Legend" + i, legendList, new Vector2(20f, 20f));
				legends[i] = NewUIObject("Image", legendGo.transform, new Vector2(20f, 20f)).AddComponent<Image>();
				var legend = legendGo.AddComponent<PieChartLegendView>();
				SerializedFields.Set(legend, "_legendImage", legends[i]);
				SerializedFields.Set(legend, "_index", i);
			}
			_root.SetActive(true);
			// Start pushes the data; the labels follow one frame later.
			PlayerLoop.RunFrames(3);
			return (slices, labels, legends);
		}

		[Fact]
		public void PieChartDrawsOneSlicePerValueWithPercentLabelsAndLegends()
		{
			var materials = new[] { new Material(), new Material(), new Material() };
			var (slices, labels, legends) = PieChart(new[] { 1.0, 1.0, 2.0 }, materials, true);

			// Arcs of 90, 90 and 180 degrees, 64 segments a full turn: a centre and 17, 17 and 33 rim points.
			var meshes = slices.Select(s => s.GetComponent<CanvasRenderer>()).ToArray();
			Assert.Equal(new[] { 18, 18, 34 }, meshes.Select(m => m.vertices.Count));
			Assert.Equal(new[] { 16, 16, 32 }, meshes.Select(m => m.triangleCount));
			// Slices start at the top and go clockwise, each where the one before ends; the radius is half the width.
			AssertNear(new Vector2(0f, 100f), meshes[0].vertices[1].position);
			AssertNear(new Vector2(100f, 0f), meshes[0].vertices[17].position);
			AssertNear(new Vector2(100f, 0f), meshes[1].vertices[1].position);
			AssertNear(new Vector2(0f, -100f), meshes[2].vertices[1].position);
			AssertNear(new Vector2(0f, 100f), meshes[2].vertices[33].position);
			Assert.Equal(materials, slices.Select(s => s.material));

			Assert.Equal(new[] { "25.0%", "25.0%", "50.0%" }, labels.Select(l => l.text));
			// Each label sits a quarter of the width from the centre, in the middle of its slice.
			var d = 50f / (float)Math.Sqrt(2.0);
			AssertNear(new Vector2(d, d), labels[0].transform.localPosition);
			AssertNear(new Vector2(d, -d), labels[1].transform.localPosition);
			AssertNear(new Vector2(-50f, 0f), labels[2].transform.localPosition);

			Assert.All(legends, l => Assert.True(l.transform.parent.gameObject.activeSelf));
			Assert.Equal(materials, legends.Select(l => l.material));
		}

		[Fact]
		public void PieChartLabelsShowValuesWhenNotInPercent()
		{
			var (_, labels, _) = PieChart(new[] { 1234.5, 3000.0 }, new[] { new Material(), new Material() }, false);

			Assert.Equal(new[] { "1,234.5", "3,000" }, labels.Select(l => l.text));
		}

		[Fact]
		public void EmptyAndTinySlicesGetNoMeshNoLabelAndNoLegend()
		{
			var (slices, labels, legends) = PieChart(new[] { 100.0, 0.0, 1.0 }, new[] { new Material(), new Material(), new Material() }, true);

			Assert.Empty(slices[1].GetComponent<CanvasRenderer>().vertices);
			Assert.Equal("", labels[1].text);
			Assert.False(legends[1].transform.parent.gameObject.activeSelf);
			// 1 in 101 is under the 2% a label needs, but the slice is drawn and in the legend.
			Assert.NotEmpty(slices[2].GetComponent<CanvasRenderer>().vertices);
			Assert.Equal("", labels[2].text);
			Assert.True(legends[2].transform.parent.gameObject.activeSelf);
			Assert.Equal("99.0%", labels[0].text);
		}

		[Fact]
		public void AFullCircleSliceHasItsLabelInTheCentre()
		{
			var (_, labels, _) = PieChart(new[] { 5.0 }, new[] { new Material() }, true);

			Assert.Equal("100.0%", labels[0].text);
			AssertNear(Vector2.zero, labels[0].transform.localPosition);
		}

		[Fact]
		public void APointerHitsOnlyTheSliceUnderIt()
		{
			var (slices, _, _) = PieChart(new[] { 1.0, 1.0, 2.0 }, new[] { new Material(), new Material(), new Material() }, true);

			// All slices share one square; the pointer is up and right of the centre: the first quarter.
			Assert.True(slices[0].Raycast(new Vector2(30f, 40f), null));
			Assert.False(slices[1].Raycast(new Vector2(30f, 40f), null));
			Assert.False(slices[2].Raycast(new Vector2(30f, 40f), null));
			Assert.True(slices[2].Raycast(new Vector2(-30f, 40f), null));
			Assert.True(slices[1].Raycast(new Vector2(30f, -40f), null));
		}
	}
}
