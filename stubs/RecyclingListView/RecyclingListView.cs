// Stand-in for RecyclingListView and RecyclingListViewItem (an open-source Unity list component, not
// served by any registry): a vertical list in a ScrollRect that creates one row per RowCount from its
// ChildObj prefab under the scroll content, stacks them from the top and lets ItemCallback fill each
// one; ScrollToRow scrolls the content so that the row shows.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class RecyclingListView : MonoBehaviour
{
	public delegate void ItemDelegate(RecyclingListViewItem item, int rowIndex);

	[SerializeField] public RecyclingListViewItem ChildObj;
	[SerializeField] public float RowPadding = 15f;

	private readonly System.Collections.Generic.List<RecyclingListViewItem> _rows = new System.Collections.Generic.List<RecyclingListViewItem>();
	private int _rowCount;

	public ItemDelegate ItemCallback;

	public int RowCount
	{
		get => _rowCount;
		set
		{
			_rowCount = value;
			Refresh();
		}
	}

	private ScrollRect Scroll => GetComponent<ScrollRect>();

	private float RowHeight => (ChildObj != null ? ((RectTransform)ChildObj.transform).rect.height : 0f) + RowPadding;

	public void Clear()
	{
		foreach (var row in _rows)
			Destroy(row.gameObject);
		_rows.Clear();
		_rowCount = 0;
	}

	/// Creates the missing rows, drops the extra ones and fills every row again.
	public void Refresh()
	{
		var content = Scroll.content != null ? Scroll.content : (RectTransform)transform;
		while (_rows.Count > _rowCount)
		{
			Destroy(_rows[_rows.Count - 1].gameObject);
			_rows.RemoveAt(_rows.Count - 1);
		}
		while (_rows.Count < _rowCount)
		{
			var row = Instantiate(ChildObj, content);
			row.gameObject.SetActive(true);
			_rows.Add(row);
		}
		content.sizeDelta = new Vector2(content.sizeDelta.x, _rowCount * RowHeight);
		for (var i = 0; i < _rows.Count; i++)
		{
			_rows[i].ParentList = this;
			_rows[i].CurrentRow = i;
			_rows[i].transform.localPosition = new Vector3(0f, -i * RowHeight, 0f);
			ItemCallback?.Invoke(_rows[i], i);
		}
	}

	/// Scrolls so the row sits at the top of the view (normalized position 1 is the top).
	public void ScrollToRow(int row)
	{
		var scroll = Scroll;
		var viewport = scroll.viewport != null ? scroll.viewport : (RectTransform)transform;
		var scrollable = _rowCount * RowHeight - viewport.rect.height;
		if (scrollable <= 0f)
		{
			scroll.verticalNormalizedPosition = 1f;
			return;
		}
		scroll.verticalNormalizedPosition = 1f - Mathf.Clamp01(row * RowHeight / scrollable);
	}
}

public class RecyclingListViewItem : MonoBehaviour
{
	public RecyclingListView ParentList { get; internal set; }
	public int CurrentRow { get; internal set; }
}
