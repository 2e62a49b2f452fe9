/*
 * Lazily created shared instance that hands out palette colors. WrongColor and CorrectColor are
 * re-read on every access, so they follow the current color-blind option, while the four readonly
 * colors are fixed once the instance is built.
 */
using Tools;
using UnityEngine;

public class ColorConstants
{
	private static ColorConstants _instance;

	public static ColorConstants Instance => _instance ?? (_instance = new ColorConstants());

	public Color WrongColor
	{
		get
		{
			return AccessibilityOptions.Instance.ColorBlind.Value ? DB16ColorPalette.Bronze : DB16ColorPalette.FadedRed;
		}
	}

	public Color CorrectColor
	{
		get
		{
			return AccessibilityOptions.Instance.ColorBlind.Value ? DB16ColorPalette.CadetBlue : DB16ColorPalette.Leaf;
		}
	}

	/// <summary>
	/// Color for flash cards (unknown word)
	/// </summary>
	public readonly Color FlashCardWordColor = DB16ColorPalette.HunterGreen;
	public readonly Color HiraganaColor = DB16ColorPalette.HunterGreen;
	public readonly Color KatakanaColor = DB16ColorPalette.Indigo;
	public readonly Color KanjiColor = DB16ColorPalette.FadedRed;
}
