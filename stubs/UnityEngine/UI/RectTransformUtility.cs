// Stand-in for UnityEngine.RectTransformUtility: screen points and rect bounds between
// RectTransforms. Canvases are taken as screen-space overlay canvases (screen space is world space),
// so the camera argument is not used.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
			RectangleContainsScreenPoint(rect, screenPoint, cam, Vector4.zero);

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam, Vector4 offset)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
			var r = rect.rect;
			return local.x >= r.xMin + offset.x && local.y >= r.yMin + offset.y
				&& local.x <= r.xMax - offset.z && local.y <= r.yMax - offset.w;
		}

		/// Bounds of child's four corners in root's local space.
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			if (!(child is RectTransform rectTransform))
				return new Bounds(Vector3.zero, Vector3.zero);
			var r = rectTransform.rect;
			var corners = new[]
			{
				new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMin, r.yMax, 0f),
				new Vector3(r.xMax, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f)
			};
			var bounds = new Bounds(root.InverseTransformPoint(child.TransformPoint(corners[0])), Vector3.zero);
			for (var i = 1; i < corners.Length; i++)
				bounds.Encapsulate(root.InverseTransformPoint(child.TransformPoint(corners[i])));
			return bounds;
		}
	}
}
