/*
 * Inspector-tuned settings for character rendering: the z step between characters, the size and
 * depth of debug control points, mask width and padding, and the stroke animation duration. Other
 * code reads them through the getter properties.
 */
using UnityEngine;

namespace JapaneseCalligraphy
{
	[CreateAssetMenu(menuName = "Scriptables/Japanese Calligraphy/Parameters")]
	public class GraphicsCharacterParameters : ScriptableObject
	{
		[Header("Character")]
		[SerializeField] private float _zDelta = 4;
		public float ZDelta => _zDelta;
		
		
		[Header("Control Points - Debug")]
		[SerializeField] private int _controlPointRadius = 15;
		[SerializeField] private float _controlPointZ = -10;
		[SerializeField] private bool _showControlPointText = true;

		public int ControlPointRadius => _controlPointRadius;
		public float ControlPointZ => _controlPointZ;
		public bool ShowControlPointText => _showControlPointText;
		
		
		[Header("Mask")]
		[SerializeField] private int _maskWidth = 170;
		[SerializeField] private int _extremityPadding = 50;
		public int MaskWidth => _maskWidth;
		public int ExtremityPadding => _extremityPadding;
		
		
		
		[Header("Animation")]
		[SerializeField, Tooltip("In sec")] private float _strokeDrawDuration = 0.3f;
		public float StrokeDrawDuration => _strokeDrawDuration;
	}
}
