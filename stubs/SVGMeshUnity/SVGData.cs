// Stand-in for SVGMeshUnity's SVGData: SVG path data (from a path string or from Move/Curve calls)
// kept as outlines of points, curves flattened into short segments.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SVGMeshUnity
{
	public class SVGData
	{
		private const int CurveSegments = 8;

		private readonly List<List<Vector2>> _outlines = new List<List<Vector2>>();
		private Vector2 _current;
		private Vector2 _lastControl;
		private char _lastCommand;

		/// <summary>The outlines in SVG coordinates (y pointing down), one list of points per sub-path.</summary>
		public IReadOnlyList<List<Vector2>> Outlines => _outlines;

		public void Move(float x, float y)
		{
			_current = new Vector2(x, y);
			_outlines.Add(new List<Vector2> { _current });
			_lastCommand = 'M';
		}

		private void Line(float x, float y)
		{
			AddPoint(new Vector2(x, y));
			_lastCommand = 'L';
		}

		/// <summary>A cubic Bézier from the current point through the two control points to (x, y).</summary>
		public void Curve(float x1, float y1, float x2, float y2, float x, float y)
		{
			var p0 = _current;
			var c1 = new Vector2(x1, y1);
			var c2 = new Vector2(x2, y2);
			var p3 = new Vector2(x, y);
			for (var i = 1; i <= CurveSegments; i++)
			{
				var t = i / (float)CurveSegments;
				var u = 1f - t;
				AddPoint(p0 * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + p3 * (t * t * t));
			}
			_lastControl = c2;
			_lastCommand = 'C';
		}

		/// <summary>
		/// Reads SVG path data: M, L, H, V, C, S, Q, Z, absolute (upper case) or relative (lower case),
		/// numbers separated by commas, spaces or signs.
		/// </summary>
		public void Path(string data)
		{
			var i = 0;
			var command = ' ';
			while (true)
			{
				SkipSeparators(data, ref i);
				if (i >= data.Length)
					return;
				if (char.IsLetter(data[i]))
				{
					command = data[i++];
				}
				else if (command == 'M' || command == 'm')
				{
					// Pairs after a move are lines.
					command = command == 'M' ? 'L' : 'l';
				}
				else if (command == ' ')
				{
					throw new FormatException("SVG path data must start with a command: " + data);
				}

				var relative = char.IsLower(command);
				var origin = relative ? _current : Vector2.zero;
				switch (char.ToUpperInvariant(command))
				{
					case 'M':
						var m = origin + ReadPoint(data, ref i);
						Move(m.x, m.y);
						break;
					case 'L':
						var l = origin + ReadPoint(data, ref i);
						Line(l.x, l.y);
						break;
					case 'H':
						Line((relative ? _current.x : 0f) + ReadNumber(data, ref i), _current.y);
						break;
					case 'V':
						Line(_current.x, (relative ? _current.y : 0f) + ReadNumber(data, ref i));
						break;
					case 'C':
						var c1 = origin + ReadPoint(data, ref i);
						var c2 = origin + ReadPoint(data, ref i);
						var c = origin + ReadPoint(data, ref i);
						Curve(c1.x, c1.y, c2.x, c2.y, c.x, c.y);
						break;
					case 'S':
						// The first control point mirrors the previous curve's second one.
						var s1 = _lastCommand == 'C' ? _current * 2f - _lastControl : _current;
						var s2 = origin + ReadPoint(data, ref i);
						var s = origin + ReadPoint(data, ref i);
						Curve(s1.x, s1.y, s2.x, s2.y, s.x, s.y);
						break;
					case 'Q':
						// A quadratic curve is the cubic with control points two thirds of the way to its control.
						var q1 = origin + ReadPoint(data, ref i);
						var q = origin + ReadPoint(data, ref i);
						var qc1 = _current + (q1 - _current) * (2f / 3f);
						var qc2 = q + (q1 - q) * (2f / 3f);
						Curve(qc1.x, qc1.y, qc2.x, qc2.y, q.x, q.y);
						break;
					case 'Z':
						if (_outlines.Count > 0)
						{
							_current = _outlines[_outlines.Count - 1][0];
						}
						_lastCommand = 'Z';
						break;
					default:
						throw new FormatException("Unknown SVG path command '" + command + "'");
				}
			}
		}

		private void AddPoint(Vector2 point)
		{
			if (_outlines.Count == 0)
			{
				_outlines.Add(new List<Vector2> { _current });
			}
			_outlines[_outlines.Count - 1].Add(point);
			_current = point;
		}

		private static Vector2 ReadPoint(string data, ref int i)
		{
			var x = ReadNumber(data, ref i);
			var y = ReadNumber(data, ref i);
			return new Vector2(x, y);
		}

		private static float ReadNumber(string data, ref int i)
		{
			SkipSeparators(data, ref i);
			var start = i;
			if (i < data.Length && (data[i] == '-' || data[i] == '+'))
				i++;
			var seenDot = false;
			while (i < data.Length && (char.IsDigit(data[i]) || (data[i] == '.' && !seenDot)))
			{
				seenDot |= data[i] == '.';
				i++;
			}
			if (i < data.Length && (data[i] == 'e' || data[i] == 'E'))
			{
				i++;
				if (i < data.Length && (data[i] == '-' || data[i] == '+'))
					i++;
				while (i < data.Length && char.IsDigit(data[i]))
					i++;
			}
			return float.Parse(data.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static void SkipSeparators(string data, ref int i)
		{
			while (i < data.Length && (data[i] == ',' || char.IsWhiteSpace(data[i])))
				i++;
		}
	}
}
