/*
 * Keeps a pool of prefecture filter objects in step with the existing prefectures list. Objects
 * are reused in order and none are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UITools;
using UniRx;

public class LessonPrefectureFiltersInstantiator : MonoBehaviour
{
    [SerializeField] GameObject _prefab = default;
    [SerializeField] GameObject _container = default;

    readonly List<PrefectureDataContainer> _instantiatedPrefectures = new List<PrefectureDataContainer>();

    private void Awake()
    {
        GetComponentInParent<LessonExistingFiltersDataContainer>().ExistingPrefectures
            .Subscribe(OnExistingPrefecturesChanged)
            .AddTo(gameObject);
    }

    /// <summary>
    /// Reuses slots by index, sets surplus ones to null and creates only the shortfall. Three
    /// objects and five prefectures refill 3 and create 2. Five objects and two prefectures refill
    /// 2 and null the other 3.
    /// </summary>
    void OnExistingPrefecturesChanged(PrefectureData[] prefectures)
    {
        // A null list counts as empty, so every existing slot is set to null.
        var size = prefectures == null ? 0 : prefectures.Length;
        var instantiatedCount = _instantiatedPrefectures.Count;
        var maxIndex = Mathf.Min(size, instantiatedCount);

        for (int i = 0; i < maxIndex; i++)
        {
            _instantiatedPrefectures[i].SetValue(prefectures[i]);
        }

        if (size < instantiatedCount)
        {
            for (int i = size; i < instantiatedCount; i++)
            {
                _instantiatedPrefectures[i].SetValue(null);
            }
        }
        else
        {
            for (int i = instantiatedCount; i < size; i++)
            {
                var obj = Instantiate(_prefab, _container.transform);
                var data = obj.GetComponent<PrefectureDataContainer>();
                data.SetValue(prefectures[i]);
                _instantiatedPrefectures.Add(data);
            }
        }
    }
}
