/*
 * Shows this GameObject only while the selected prefecture is non-null and its HasMap is true,
 * hiding it on every other selection change.
 */
using UniRx;
using UnityEngine;

public class PrefectureZoomInButtonDisplayer : MonoBehaviour
{
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture = null;

    private void Start()
    {
        _selectedPrefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);
    }

    private void OnPrefectureChanged(PrefectureData prefecture)
    {
        Show(prefecture != null && prefecture.HasMap);
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
