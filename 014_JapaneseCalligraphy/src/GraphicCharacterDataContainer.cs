/*
 * Holds the stroke data one displayer should show and whether its control points are visible. Both
 * are exposed as read-only reactive properties, so listeners react when JapaneseCharacterDrawer
 * sets them.
 */
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy
{
	public class GraphicCharacterDataContainer : MonoBehaviour
	{
		private readonly ReactiveProperty<CharacterStrokes> _characterStrokes = new ReactiveProperty<CharacterStrokes>();
		private readonly ReactiveProperty<bool> _controlPointsEnabled = new ReactiveProperty<bool>();
		public IReadOnlyReactiveProperty<CharacterStrokes> CharacterStrokes => _characterStrokes;
		public IReadOnlyReactiveProperty<bool> ControlPointsEnabled => _controlPointsEnabled;
		
		[SerializeField] private int _index;

		public int Index => _index;

		/// <summary>
		/// JapaneseCharacterDrawer.Reset passes null here to clear the displayer.
		/// </summary>
		public void SetCharacter(CharacterStrokes character)
		{
			_characterStrokes.Value = character;
		}

		public void ShowControlPoints(bool show)
		{
			_controlPointsEnabled.Value = show;
		}
	}
}
