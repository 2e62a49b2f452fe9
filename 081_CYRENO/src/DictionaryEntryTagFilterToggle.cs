/*
 * A filter toggle bound to one word tag. It stays active only while its tag is among the existing
 * tags published by the parent existing-filter container. It adds or removes its tag in the shared
 * filter value, and a click applies that filter one frame later.
 */
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(WordTagDataContainer))]
public class DictionaryEntryTagFilterToggle : BasicToggle, IPointerClickHandler
{
    private DictionaryEntryFilterDataContainer _filterData;
    private DictionaryEntryExistingsFilterDataContainer _dictFilterData;
    private WordTagDataContainer _tagData;

    private WordTagData Tag => _tagData.Property.Value;

    protected override void Awake()
    {
        _tagData = GetComponent<WordTagDataContainer>();
        _filterData = GetComponentInParent<DictionaryEntryFilterDataContainer>();
        _dictFilterData = GetComponentInParent<DictionaryEntryExistingsFilterDataContainer>();
        // Both subscriptions are made before base.Awake. A change to either the existing-tag list
        // or this toggle's own tag re-runs the same visibility check.
        _dictFilterData.ExistingTags
            .Subscribe(OnExistingTagsChanged)
            .AddTo(gameObject);
        _tagData.Property.Subscribe(_ => OnTagDataChanged()).AddTo(gameObject);
        base.Awake();
    }

    private void OnTagDataChanged()
    {
        // Re-checks the new tag against the current list of existing tags, so swapping the tag can
        // show or hide the toggle.
        OnExistingTagsChanged(_dictFilterData.ExistingTags.Value);
    }

    private void OnExistingTagsChanged(WordTagData[] tags)
    {
        // A null tag list hides the toggle.
        var shouldShow = tags != null && tags.Contains(_tagData.Property.Value);
        gameObject.SetActive(shouldShow);
    }

    private void OnEnable()
    {
        // Each time the toggle becomes active, its on state is matched to whether the filter
        // already holds the tag.
        var isEnabled = _filterData.Value.Tags.Contains(Tag);
        SetIsOnSafe(isEnabled);
    }


    /// <summary>
    /// Changes the filter value in place but does not apply it; applying happens only through
    /// OnPointerClick.
    /// </summary>
    protected override void OnValueChanged(bool isEnabled)
    {
        if (isEnabled)
        {
            _filterData.Value.AddTag(Tag);
        }
        else
        {
            _filterData.Value.RemoveTag(Tag);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Waits one frame before applying, which leaves the rest of this click's handling,
        // including the value change, to finish first.
        Observable.TimerFrame(1)
            .Subscribe(_ => _filterData.ApplyCurrentFilter());
    }
}
