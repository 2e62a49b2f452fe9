// Stand-in for UnityEngine.UI layout components and UnityEngine.TextAnchor: a layout group keeps its
// child alignment, a layout element its sizes, a RectMask2D its padding; no layout is computed and
// nothing is clipped.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : EventSystems.UIBehaviour
	{
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public TextAnchor childAlignment
		{
			get => m_ChildAlignment;
			set => m_ChildAlignment = value;
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : EventSystems.UIBehaviour
	{
		[SerializeField] private float m_PreferredHeight = -1f;
		[SerializeField] private float m_FlexibleHeight = -1f;

		public float preferredHeight
		{
			get => m_PreferredHeight;
			set => m_PreferredHeight = value;
		}

		public float flexibleHeight
		{
			get => m_FlexibleHeight;
			set => m_FlexibleHeight = value;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : EventSystems.UIBehaviour
	{
		[SerializeField] private Vector4 m_Padding;

		/// Left, bottom, right, top: how far each edge of the mask is moved in.
		public Vector4 padding
		{
			get => m_Padding;
			set => m_Padding = value;
		}
	}
}
