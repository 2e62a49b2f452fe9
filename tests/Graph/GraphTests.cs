/*
 * Tests the chart data. Series added through Axis helpers (line charts of dates or numbers, and
 * horizontal lines) appear in order in an observable list that subscribers can watch for adds and
 * replaces, and an index argument replaces a slot or pads the list with nulls. PieChartDataSetter
 * pushes its values and materials into PieChartDataContainer.Data when the object starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graph;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Graph
{
	public class GraphTests
	{
		[Fact]
		public void AxisHoldsLineSeriesOfDatesAndNumbersAndObserversSeeThem()
		{
			var go = new GameObject("Chart");
			var container = go.AddComponent<AxisDataContainer>();
			var added = new List<IDrawnSerie>();
			// ObserveAdd records each series as it is added, so the count checks that every helper
			// call adds exactly one.
			using var subscription = container.DrawSeries.ObserveAdd().Subscribe(e => added.Add(e.Value));
			var dates = new[] { new DateTime(2025, 1, 1), new DateTime(2025, 1, 2), new DateTime(2025, 1, 4) };

			container.Axis.LineChart(dates, new[] { 10.0, 40.0, 25.0 }, Color.red, label: "Mastery");
			container.Axis.LineChart(new[] { 0.0, 1.0 }, new[] { 3.0, 5.0 }, new Color(0f, 0f, 1f), 4f);
			container.Axis.HLine(30.0, Color.green, 2f, label: "Goal");

			Assert.Equal(3, added.Count);
			var time = (LineChartSerie)container.DrawSeries[0];
			// No thickness was given, so the default of 10 applies.
			Assert.Equal(10f, time.Thickness);
			var timeSerie = Assert.IsType<TimeSerie>(time.Serie);
			// Date X values are day numbers: consecutive days are 1 apart, and the skipped day
			// leaves a gap of 2 before the third point.
			Assert.Equal(new[] { 45658.0, 45659.0, 45661.0 }, timeSerie.XValues);
			Assert.Equal(new[] { 10.0, 40.0, 25.0 }, timeSerie.YValues);
			Assert.Equal("Mastery", time.Serie.Label);
			Assert.Equal(Color.red, time.Serie.Color);
			var numbers = (LineChartSerie)container.DrawSeries[1];
			Assert.Equal(4f, numbers.Thickness);
			Assert.Equal(new[] { 0.0, 1.0 }, ((IXValues)numbers.Serie).XValues);
			var line = ((LineChartSerie)container.DrawSeries[2]).Serie;
			Assert.Equal(new[] { 30.0 }, ((IYValues)line).YValues);
			// A horizontal line carries Y values only, so it spans whatever X range the chart has.
			Assert.False(line is IXValues);
			UnityEngine.Object.DestroyImmediate(go);
		}

		[Fact]
		public void AnIndexReplacesItsSlotAndGapsAreFilledWithNulls()
		{
			var axis = new Axis();
			axis.HLine(1.0, Color.white);
			int replaced = 0;
			using var subscription = axis.DrawnSeries.ObserveReplace().Subscribe(_ => replaced++);

			// Index 0 is an existing slot, so it is replaced and raises the only replace event.
			axis.HLine(2.0, Color.white, index: 0);
			// Index 3 is past the end of a one-item list, so slots 1 and 2 are filled with null.
			axis.HLine(5.0, Color.white, index: 3);

			Assert.Equal(1, replaced);
			Assert.Equal(4, axis.DrawnSeries.Count);
			Assert.Equal(new[] { 2.0 }, ((IYValues)axis.DrawnSeries[0].Serie).YValues);
			Assert.Null(axis.DrawnSeries[1]);
			Assert.Null(axis.DrawnSeries[2]);
			Assert.Equal(new[] { 5.0 }, ((IYValues)axis.DrawnSeries[3].Serie).YValues);

			axis.Clear();
			Assert.Empty(axis.DrawnSeries);
		}

		[Fact]
		public void PieChartSetterPushesItsSlicesAtStart()
		{
			var go = new GameObject("Pie");
			// Kept inactive so that the fields are set before the components start.
			go.SetActive(false);
			var container = go.AddComponent<PieChartDataContainer>();
			var setter = go.AddComponent<PieChartDataSetter>();
			var materials = new[] { new Material(), new Material() };
			SerializedFields.Set(setter, "_data", new[] { 3.0, 1.0 });
			SerializedFields.Set(setter, "_materials", materials);
			SerializedFields.Set(container, "_labelsInPercent", true);
			PieChartSerieModel[] seen = null;
			using var subscription = container.Data.Subscribe(data => seen = data);
			go.SetActive(true);

			// One frame runs Start, which pushes the slices into the container.
			PlayerLoop.RunFrames(1);

			Assert.True(container.IsLabelsInPercent);
			// Each slice pairs the value and the material at the same position with that position
			// as its index.
			Assert.Equal(new[] { new PieChartSerieModel(3.0, materials[0], 0), new PieChartSerieModel(1.0, materials[1], 1) }, seen);
			Assert.Equal(4.0, seen.Sum(s => s.Value));
			UnityEngine.Object.DestroyImmediate(go);
		}
	}
}
