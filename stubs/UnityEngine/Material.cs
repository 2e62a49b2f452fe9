// Stand-in for UnityEngine.Material: an asset that keeps its main color; no shader is run.
namespace UnityEngine
{
	public class Material : Object
	{
		[SerializeField] private Color m_Color = Color.white;

		public Color color
		{
			get => m_Color;
			set => m_Color = value;
		}
	}
}
