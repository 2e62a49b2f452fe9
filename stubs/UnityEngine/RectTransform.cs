// Stand-in for UnityEngine.RectTransform: a Transform with anchors, pivot and size; rect is computed
// from sizeDelta and pivot (anchors taken as one point, the layout's usual case).
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		[SerializeField] private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
		[SerializeField] private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
		[SerializeField] private Vector2 _anchoredPosition;
		public Vector2 anchoredPosition { get => _anchoredPosition; set => _anchoredPosition = value; }
		[SerializeField] private Vector2 _sizeDelta = new Vector2(100f, 100f);
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
		[SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get => _pivot; set => _pivot = value; }

		public enum Axis
		{
			Horizontal,
			Vertical
		}

		/// Anchors being one point, the size along the axis is the sizeDelta's.
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}

		// The lower-left corner's offset from the anchor, as Unity computes it; setting it moves that
		// corner alone.
		public Vector2 offsetMin
		{
			get => anchoredPosition - sizeDelta * pivot;
			set
			{
				var offset = value - offsetMin;
				sizeDelta -= offset;
				anchoredPosition += offset * (Vector2.one - pivot);
			}
		}

		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		/// The rect's corners in world space: bottom-left, top-left, top-right, bottom-right.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
	}
}
