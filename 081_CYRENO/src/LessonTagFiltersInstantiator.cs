/*
 * Builds and reuses tag filter objects under a container to match the existing tag list. The
 * container is emptied in Awake before the subscription, so the list tracks only objects created
 * here.
 */
using System.Collections.Generic;
using UnityEngine;
using Tools;
using UITools;
using UniRx;

public class LessonTagFiltersInstantiator : MonoBehaviour
{
    [SerializeField] WordTagDataContainer _prefab = default;
    [SerializeField] GameObject _container = default;

    readonly List<WordTagDataContainer> _instanciatedTags = new List<WordTagDataContainer>();
    LessonExistingFiltersDataContainer _filterData;

    private void Awake()
    {
        _filterData = GetComponentInParent<LessonExistingFiltersDataContainer>();

        _container.DestroyAllChildren();

        _filterData.ExistingTags
            .Subscribe(OnExistingTagsChanged)
            .AddTo(gameObject);
    }

    /// <summary>
    /// Matches slots by index. Four objects and six tags reassign 4 and instantiate 2. Four objects
    /// and one tag reassign 1 and set 3 to null. A null list counts as empty.
    /// </summary>
    void OnExistingTagsChanged(WordTagData[] tags)
    {
        var size = tags == null ? 0 : tags.Length;
        var instantiatedCount = _instanciatedTags.Count;
        var maxIndex = Mathf.Min(size, instantiatedCount);

        for (int i = 0; i < maxIndex; i++)
        {
            _instanciatedTags[i].SetValue(tags[i]);
        }

        if (size < instantiatedCount)
        {
            for (int i = size; i < instantiatedCount; i++)
            {
                _instanciatedTags[i].SetValue(null);
            }
        }
        else
        {
            for (int i = instantiatedCount; i < size; i++)
            {
                var data = Instantiate(_prefab, _container.transform).GetComponent<WordTagDataContainer>();
                data.SetValue(tags[i]);
                _instanciatedTags.Add(data);
            }
        }
    }
}
