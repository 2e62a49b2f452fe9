// Stand-in for RecyclingListView (the recycling scroll-list package, outside code no registry serves): a list
// on a ScrollRect that shows RowCount rows, each an instance of the row prefab ChildObj, filled by ItemCallback.
// Nothing is drawn, so no row is recycled: there is one row object per row. ScrollToRow moves the ScrollRect
// so that the row shows (rows being of one height, row i sits at i / (RowCount - 1) of the scroll range).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecyclingListView : MonoBehaviour
{
	public delegate void ItemDelegate(RecyclingListViewItem item, int rowIndex);

	/// <summary>The row prefab, set in the scene.</summary>
	public RecyclingListViewItem ChildObj;

	/// <summary>Fills a row with the data of its index.</summary>
	public ItemDelegate ItemCallback;

	private readonly List<RecyclingListViewItem> _rows = new List<RecyclingListViewItem>();
	private int _rowCount;

	/// <summary>Setting it creates or destroys rows to match, then fills them all.</summary>
	public int RowCount
	{
		get => _rowCount;
		set
		{
			_rowCount = value;
			var parent = GetComponent<ScrollRect>() is ScrollRect scroll && scroll.content != null ? scroll.content : transform;
			while (_rows.Count < _rowCount)
			{
				var row = Instantiate(ChildObj, parent);
				row.ParentList = this;
				row.CurrentRow = _rows.Count;
				_rows.Add(row);
			}
			while (_rows.Count > _rowCount)
			{
				Destroy(_rows[_rows.Count - 1].gameObject);
				_rows.RemoveAt(_rows.Count - 1);
			}
			Refresh();
		}
	}

	/// <summary>Scrolls so that the row shows: the first row at the top (1), the last at the bottom (0).</summary>
	public void ScrollToRow(int row)
	{
		if (!(GetComponent<ScrollRect>() is ScrollRect scroll))
			return;
		scroll.verticalNormalizedPosition = _rowCount <= 1 ? 1f : 1f - Mathf.Clamp01((float)row / (_rowCount - 1));
	}

	/// <summary>The row object that shows the row; null past the last row.</summary>
	public Transform GetRowItem(int row) => row >= 0 && row < _rows.Count ? _rows[row].transform : null;

	/// <summary>Removes every row.</summary>
	public void Clear() => RowCount = 0;

	/// <summary>Fills every row again through ItemCallback.</summary>
	public void Refresh()
	{
		if (ItemCallback == null)
			return;
		for (var i = 0; i < _rows.Count; i++)
			ItemCallback(_rows[i], i);
	}
}
