// Stand-in for UnityEngine.Material: an asset that keeps its main color and the colors set on its
// shader's named properties; no shader is run.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[SerializeField] private Color m_Color = Color.white;
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Color color
		{
			get => m_Color;
			set => m_Color = value;
		}

		public void SetColor(string name, Color value) => _colors[name] = value;

		/// The color last set on the property (black when none was).
		public Color GetColor(string name) => _colors.TryGetValue(name, out var value) ? value : Color.black;
	}
}
