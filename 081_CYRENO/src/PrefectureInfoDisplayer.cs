/*
 * Shows this GameObject only while the selected prefecture is non-null and visible in the
 * prefecture list, deactivating it on every other selection change.
 */
using UniRx;
using UnityEngine;

public class PrefectureInfoDisplayer : MonoBehaviour
{
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture = null;

    private void Start()
    {
        _selectedPrefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);
    }

    private void OnPrefectureChanged(PrefectureData prefecture)
    {
        Show(prefecture != null && prefecture.IsVisibleInThePrefectureList());
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
