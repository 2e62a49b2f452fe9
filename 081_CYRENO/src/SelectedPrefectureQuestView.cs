/*
 * Shows how many of the selected prefecture's quests are completed, out of the total, counting
 * only quests whose optional flag matches this view's setting. It hides its own game object when
 * no quest matches. It refreshes on each selection change for as long as the object exists.
 */
using System.Linq;
using Quests;
using TextTools;
using UniRx;
using UnityEngine;

/// <summary>
/// Display the number of finished quests in the selected prefecture in a given location
/// </summary>
internal sealed class SelectedPrefectureQuestView : TextTools.BasicText
{
    [SerializeField] private bool _isOptionalQuests;
    [SerializeField] private QuestSaveDataHolder _questSavedData;

    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

    private void Start()
    {
        // The subscription is made in Start and tied to the game object, so it keeps running after
        // Show deactivates the object and can show it again.
        _selectedPrefecture.Property.Subscribe(RefreshView).AddTo(gameObject);
    }

    private void RefreshView(PrefectureData prefectureData)
    {
        // The filter lets one view count main quests and another count optional ones. A null
        // selection becomes an empty array and hides the view.
        var totalQuests = (prefectureData?.Locations ?? new LocationData[0])
            .SelectMany(l => l.Quests)
            .Where(q => q.IsOptional == _isOptionalQuests);

        var total = totalQuests.Count();
        Show(total > 0);

        if (total == 0)
        {
            return;
        }

        var current = totalQuests.Count(b => _questSavedData.IsQuestCompleted(b.Key));
        SetText(GetText(current, total));
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private string GetText(int current, int total)
    {
        // The sprite name follows the same flag. Example: 1 of 3 main quests gives "1 / 3"
        // followed by the main quest sprite; 3 of 3 is colored and bold.
        string questType = _isOptionalQuests ? "optional_quest" : "main_quest";
        string text = $"{current} / {total} {TextTools.SpriteUtils.GetSprite(questType)}";
        if (current == total)
        {
            text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
        }

        return text;
    }
}
