// Stand-in for the third-party FlowLayoutGroup script (Unity UI Extensions): lays its active
// RectTransform children out in lines from the group's top-left corner, left to right, starting a
// new line when the next child would pass the group's width; the group's height follows the lines.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class FlowLayoutGroup : LayoutGroup
	{
		public float SpacingX;
		public float SpacingY;

		private readonly List<RectTransform> _children = new List<RectTransform>();

		public void CalculateLayoutInputHorizontal()
		{
			_children.Clear();
			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i) is RectTransform child && child.gameObject.activeSelf)
					_children.Add(child);
			}
		}

		public void CalculateLayoutInputVertical() => Layout(false);

		public void SetLayoutHorizontal() => Layout(true);

		public void SetLayoutVertical() => Layout(true);

		/// Places each child by its top-left corner; the group takes the height of all the lines.
		private void Layout(bool place)
		{
			var group = (RectTransform)transform;
			float width = group.sizeDelta.x, x = 0f, y = 0f, lineHeight = 0f;
			foreach (var child in _children)
			{
				var size = child.sizeDelta;
				if (x > 0f && x + size.x > width)
				{
					x = 0f;
					y += lineHeight + SpacingY;
					lineHeight = 0f;
				}
				if (place)
				{
					child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
					child.anchoredPosition = new Vector2(x + child.pivot.x * size.x, -y - (1f - child.pivot.y) * size.y);
				}
				x += size.x + SpacingX;
				lineHeight = Mathf.Max(lineHeight, size.y);
			}
			group.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y + lineHeight);
		}
	}
}
