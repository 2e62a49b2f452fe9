/*
 * Drives a recycling list from the filtered word list. Each new list clears the rows and sets the
 * row count, and the list view asks for rows by index through PopulateItems.
 */
using UniRx;
using UnityEngine;


public class WordListView : MonoBehaviour
{
    private RecyclingListView _recyclingList;
    private WordListDataContainer _data;


    private void Awake()
    {
        // The true argument lets the lookup find the list view even when it is inactive.
        _recyclingList = GetComponentInChildren<RecyclingListView>(true);
        _recyclingList.ItemCallback = PopulateItems;

        _data = GetComponentInParent<WordListDataContainer>();
        _data.WordList.Subscribe(RefreshList).AddTo(gameObject);
    }

    
    private void RefreshList(DictionaryEntry[] entries)
    {
        _recyclingList.Clear();
        if (entries == null)
        {
            _recyclingList.RowCount = 0;
            return;
        }
        _recyclingList.RowCount = entries.Length;
    }

    
    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        // Reads the current WordList value, which is the same array whose length set RowCount in
        // RefreshList.
        item.GetComponent<DictionaryEntryDataContainer>().SetValue(_data.WordList.Value[rowIndex], true);
    }
}
