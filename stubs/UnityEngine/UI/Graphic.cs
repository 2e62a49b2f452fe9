// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element on a RectTransform with a
// color, a material and a raycast area (raycastTarget, raycastPadding). Nothing is drawn; the
// graphics of a canvas are what its GraphicRaycaster hits. A dirtied graphic rebuilds its mesh
// (OnPopulateMesh) at the canvas update at the end of the frame; its CanvasRenderer keeps the vertices.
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

		/// The renderer that keeps the mesh built by the last rebuild (added with the graphic if missing).
		public CanvasRenderer canvasRenderer
		{
			get
			{
				var r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}

		protected override void OnDisable()
		{
			CanvasUpdateRegistry.Unregister(this);
			var r = GetComponent<CanvasRenderer>();
			if (r != null)
				r.Clear();
			base.OnDisable();
		}

		public virtual void SetAllDirty() => SetVerticesDirty();

		/// The mesh is built again at the canvas update of this frame (after LateUpdate).
		public virtual void SetVerticesDirty()
		{
			if (IsActive())
				CanvasUpdateRegistry.Register(this);
		}

		/// The canvas update: OnPopulateMesh fills a fresh VertexHelper, which the CanvasRenderer keeps.
		public virtual void Rebuild()
		{
			var vh = new VertexHelper();
			OnPopulateMesh(vh);
			canvasRenderer.SetMesh(vh);
		}

		/// A quad over the rect in the graphic's color.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var r = rectTransform.rect;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector4(0f, 0f, 0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector4(0f, 1f, 0f, 0f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector4(1f, 1f, 0f, 0f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector4(1f, 0f, 0f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// Whether a pointer at sp hits this graphic once it is inside the rect: any active graphic does.
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
