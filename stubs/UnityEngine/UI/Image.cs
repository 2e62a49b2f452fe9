// Stand-in for UnityEngine.UI.Image: a graphic showing a sprite; keeps the sprite and the fill
// amount (clamped to 0..1).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get => m_Sprite;
			set => m_Sprite = value;
		}

		public float fillAmount
		{
			get => m_FillAmount;
			set => m_FillAmount = Mathf.Clamp01(value);
		}
	}
}
