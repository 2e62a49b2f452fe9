// Stand-in for RecyclingListViewItem (the recycling scroll-list package): a row of a RecyclingListView, knowing
// its list and its row index.
using UnityEngine;

public class RecyclingListViewItem : MonoBehaviour
{
	public RecyclingListView ParentList { get; internal set; }

	public int CurrentRow { get; internal set; }
}
