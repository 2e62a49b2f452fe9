// Stand-in for URP's 2D light (UnityEngine.Rendering.Universal.Light2D): a behaviour that keeps its
// intensity, colour and point-light radii and can be enabled or disabled; nothing is lit.
namespace UnityEngine.Rendering.Universal
{
	public class Light2D : MonoBehaviour
	{
		[SerializeField] private float m_Intensity = 1f;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private float m_PointLightInnerRadius;
		[SerializeField] private float m_PointLightOuterRadius = 1f;

		public float intensity
		{
			get => m_Intensity;
			set => m_Intensity = value;
		}

		public Color color
		{
			get => m_Color;
			set => m_Color = value;
		}

		public float pointLightInnerRadius
		{
			get => m_PointLightInnerRadius;
			set => m_PointLightInnerRadius = value;
		}

		public float pointLightOuterRadius
		{
			get => m_PointLightOuterRadius;
			set => m_PointLightOuterRadius = value;
		}
	}
}
