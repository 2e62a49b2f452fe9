/*
 * Shows finished and total lesson counts for the selected prefecture and refreshes whenever the
 * selection changes while the view is enabled. A SerialDisposable holds the subscription: it is
 * set on enable, disposed on disable, and is itself tied to the game object.
 */
using System.Linq;
using TextTools;
using UniRx;
using UnityEngine;

/// <summary>
/// Display the number of finished lessons in the selected prefecture in a given location
/// </summary>
internal sealed class SelectedPrefectureLessonsView : TextTools.BasicText
{
    [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
    private readonly SerialDisposable _disposable = new();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Assigning to the SerialDisposable disposes any earlier subscription, and the reactive
        // property emits its current value on subscribe, so the text is refreshed on every enable.
        _disposable.Disposable = _selectedPrefecture.Property.Subscribe(p => SetText(GetText(p)));
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private string GetText(PrefectureData prefectureData)
    {
        if (prefectureData == null)
        {
            // With no selection the text is empty.
            return "";
        }

        var totalLessons = prefectureData.Locations.SelectMany(l => l.Lessons);
        var total = totalLessons.Count();
        // Example: 3 of 5 lessons finished gives "3 / 5" followed by the page sprite; 5 of 5 is
        // colored and bold. A prefecture with no lessons shows "0 / 0" in the completed style,
        // since the two counts are equal.
        var current = totalLessons.Count(b => _lessonSavedData.IsLessonFinished(b.Key));

        string text = $"{current} / {total} {TextTools.SpriteUtils.GetSprite("Word_Page")}";
        if (total == current)
        {
            text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
        }

        return text;
    }
}
