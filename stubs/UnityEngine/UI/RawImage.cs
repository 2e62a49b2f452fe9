// Stand-in for UnityEngine.UI.RawImage: a graphic that holds the texture it shows.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture
		{
			get => m_Texture;
			set => m_Texture = value;
		}
	}
}
