// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element on a RectTransform with a
// color, a material and a raycast area (raycastTarget, raycastPadding). Nothing is drawn; the
// graphics of a canvas are what its GraphicRaycaster hits.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		[SerializeField] private Vector4 m_RaycastPadding;

		public virtual Color color
		{
			get => m_Color;
			set => m_Color = value;
		}

		public virtual Material material
		{
			get => m_Material;
			set => m_Material = value;
		}

		public virtual bool raycastTarget
		{
			get => m_RaycastTarget;
			set => m_RaycastTarget = value;
		}

		/// Left, bottom, right, top: how far each edge of the raycast area is moved in.
		public Vector4 raycastPadding
		{
			get => m_RaycastPadding;
			set => m_RaycastPadding = value;
		}

		public RectTransform rectTransform => transform as RectTransform;

		public Canvas canvas => GetComponentInParent<Canvas>();
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] private bool m_Maskable = true;

		public bool maskable
		{
			get => m_Maskable;
			set => m_Maskable = value;
		}
	}
}
