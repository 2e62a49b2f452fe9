/*
 * Serializable stroke data for one character: its stroke strings plus arrays of integer control
 * points.
 */
using System;
using UnityEngine;

namespace JapaneseCalligraphy
{
	[Serializable]
	public class CharacterStrokes
	{
		public string character;
		public string[] strokes;
		public StrokeControlPoints[] cp;
	}
	
	[Serializable]
	public class StrokeControlPoints
	{
		public Vector2Int[] p;
	}
}
