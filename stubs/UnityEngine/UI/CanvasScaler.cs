// Stand-in for UnityEngine.UI.CanvasScaler: keeps how the canvas matches the screen's width or
// height (0 width, 1 height); nothing is scaled.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		[SerializeField] private float m_MatchWidthOrHeight;

		public float matchWidthOrHeight
		{
			get => m_MatchWidthOrHeight;
			set => m_MatchWidthOrHeight = value;
		}
	}
}
