// Stand-in for UnityEngine.Canvas and CanvasGroup. A canvas keeps its sorting order (the raycast
// order between canvases); nothing is drawn, so ForceUpdateCanvases has no layout to bring up to
// date. A canvas group keeps alpha (0..1), interactable (read by the Selectables below it),
// blocksRaycasts (read by the GraphicRaycaster) and ignoreParentGroups.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		[SerializeField] private int m_SortingOrder;

		public int sortingOrder
		{
			get => m_SortingOrder;
			set => m_SortingOrder = value;
		}

		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;
		[SerializeField] private bool m_IgnoreParentGroups;

		public float alpha
		{
			get => m_Alpha;
			set => m_Alpha = Mathf.Clamp01(value);
		}

		public bool interactable
		{
			get => m_Interactable;
			set => m_Interactable = value;
		}

		public bool blocksRaycasts
		{
			get => m_BlocksRaycasts;
			set => m_BlocksRaycasts = value;
		}

		public bool ignoreParentGroups
		{
			get => m_IgnoreParentGroups;
			set => m_IgnoreParentGroups = value;
		}
	}
}
