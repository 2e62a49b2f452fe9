/*
 * Keeps one tag display per existing word tag in the filter. Earlier instances are reused, surplus
 * ones are cleared with null, and new ones are created only when the tag count grows. Instances
 * are never destroyed, so the pool only grows.
 */
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

public class DictionaryFilterTagToggleInstancier : MonoBehaviour
{
    [SerializeField] private WordTagDataContainer _prefab;
    [SerializeField] private GameObject _container;
    private DictionaryEntryExistingsFilterDataContainer _filterData;
    private readonly List<WordTagDataContainer> _instantiatedTags = new();
    private void Awake()
    {
        _filterData = GetComponentInParent<DictionaryEntryExistingsFilterDataContainer>();
        // Children placed under the container beforehand are destroyed, so the list tracks every
        // child that exists.
        _container.DestroyAllChildren();
    }

    private void Start()
    {
        _filterData.ExistingTags
        .Subscribe(OnExistingTagsChanged)
        .AddTo(gameObject);
    }

    /// <summary>
    /// For example, with 5 instances and 3 tags, the first 3 are set and 2 are cleared. With 2
    /// instances and 4 tags, the first 2 are set and 2 new ones are created. A null array counts as
    /// 0 tags and clears them all.
    /// </summary>
    private void OnExistingTagsChanged(WordTagData[] tags)
    {
        int count = tags == null ? 0 : tags.Length;
        int instanceCount = _instantiatedTags.Count;

        for (int i = 0; i < Mathf.Min(count, instanceCount); i++)
        {
            _instantiatedTags[i].SetValue(tags[i]);
        }
        if (count < instanceCount)
        {
            for (int i = count; i < instanceCount; i++)
            {
                _instantiatedTags[i].SetValue(null);
            }
            return;
        }

        for (int i = instanceCount; i < count; i++)
        {
            var newTag = Instantiate(_prefab, _container.transform).GetComponent<WordTagDataContainer>();
            newTag.SetValue(tags[i]);
            _instantiatedTags.Add(newTag);
        }
    }
}
