// Stand-in for UnityEngine.UI.GraphicRaycaster: finds the graphics of its canvas under a pointer
// position. A graphic is hit when it is active, a raycast target, the point falls inside its padded
// rect, and no CanvasGroup above it (up to one that ignores its parents) turns off blocksRaycasts.
// Depth is draw order (hierarchy order); results come topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public override Camera eventCamera => null;

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isActiveAndEnabled)
				return;
			var graphics = canvas.GetComponentsInChildren<Graphic>();
			var hits = new List<RaycastResult>();
			for (var depth = 0; depth < graphics.Length; depth++)
			{
				var graphic = graphics[depth];
				if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || graphic.canvas != canvas)
					continue;
				if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, null, graphic.raycastPadding))
					continue;
				if (!GroupsBlockRaycasts(graphic.transform))
					continue;
				if (!graphic.Raycast(eventData.position, eventCamera))
					continue;
				hits.Add(new RaycastResult
				{
					gameObject = graphic.gameObject,
					module = this,
					depth = depth,
					sortingOrder = canvas.sortingOrder,
					worldPosition = new Vector3(eventData.position.x, eventData.position.y, 0f),
					screenPosition = eventData.position
				});
			}
			hits.Sort((a, b) => b.depth.CompareTo(a.depth));
			for (var i = 0; i < hits.Count; i++)
			{
				var hit = hits[i];
				hit.index = resultAppendList.Count;
				resultAppendList.Add(hit);
			}
		}

		private static bool GroupsBlockRaycasts(Transform t)
		{
			for (; t != null; t = t.parent)
				foreach (var group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled)
						continue;
					if (!group.blocksRaycasts)
						return false;
					if (group.ignoreParentGroups)
						return true;
				}
			return true;
		}
	}
}
