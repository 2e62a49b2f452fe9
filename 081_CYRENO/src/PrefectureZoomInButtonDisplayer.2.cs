/*
 * Shows its game object only while the selected prefecture is non-null and has a map. It
 * re-evaluates on each value of the reactive property it subscribes to in Start.
 */
using UnityEngine;
using TMPro;
using UniRx;

public class PrefectureZoomInButtonDisplayer : MonoBehaviour
{
    [SerializeField] PrefectureDataReactiveDataHolder _selectedPrefecture;

    void Start()
    {
        _selectedPrefecture.Property.Subscribe(OnPrefectureChanged).AddTo(gameObject);
    }

    void OnPrefectureChanged(PrefectureData prefecture)
    {
        Show(prefecture != null && prefecture.HasMap);
    }

    void Show(bool show) => gameObject.SetActive(show);
}
