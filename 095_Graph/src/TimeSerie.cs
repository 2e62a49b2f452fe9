/*
 * Date-based series; XValues converts each date to an OLE Automation double and builds a new array
 * on every read.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Graph
{
    public record TimeSerie(DateTime[] Dates,
        double[] YValues,
        Color Color,
        string Label) : ISerie, IXValues, IYValues
    {
        public double[] XValues => Dates.Select(d => d.ToOADate()).ToArray();
    }
}
