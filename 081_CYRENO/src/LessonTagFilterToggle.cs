/*
 * Toggle for one word tag in the lesson filter. It stays active only while its tag is in the
 * existing tag list, and rechecks when the list or its own tag changes. On enable it syncs its
 * state from the filter. Toggling adds or removes the tag, and a click applies the filter one
 * frame later.
 */
using System.Linq;
using UnityEngine.EventSystems;
using UniRx;
using UITools;
using UnityEngine;


[RequireComponent(typeof(WordTagDataContainer))]
public class LessonTagFilterToggle : BasicToggle, IPointerClickHandler
{
    LessonFilterDataContainer _filterData;
    LessonExistingFiltersDataContainer _existingFiltersData;
    WordTagDataContainer _tagData;

    WordTagData Tag => _tagData.Property.Value;

    protected override void Awake()
    {
        _tagData = GetComponent<WordTagDataContainer>();
        _filterData = GetComponentInParent<LessonFilterDataContainer>();
        _existingFiltersData = GetComponentInParent<LessonExistingFiltersDataContainer>();

        
        _existingFiltersData.ExistingTags
            .Subscribe(OnExistingTagsChanged)
            .AddTo(gameObject);

        // The instantiator reuses toggles by assigning new tags, so visibility is rechecked
        // against the current list whenever the tag changes.
        _tagData.Property
          .Subscribe(_ => OnTagDataChanged())
          .AddTo(gameObject);

        base.Awake();
    }

    void OnTagDataChanged()
    {
        OnExistingTagsChanged(_existingFiltersData.ExistingTags.Value);
    }

    void OnExistingTagsChanged(WordTagData[] tags)
    {
        var value = tags != null && tags.Contains(_tagData.Property.Value);
        gameObject.SetActive(value);
    }

    void OnEnable()
    {
        var isTagActive = _filterData.Value.Tags.Contains(Tag);
        SetIsOnSafe(isTagActive);
    }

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
        Observable.TimerFrame(1)
            .Subscribe(_ => _filterData.ApplyCurrentFilter());
    }
}
