/*
 * Shows how many of the selected prefecture's racing puzzles have a saved leaderboard score, out
 * of the total, and hides its own game object when there are none. It refreshes on each selection
 * change for as long as the object exists.
 */
using System.Linq;
using PlayFabHelper;
using TextTools;
using UniRx;
using UnityEngine;

/// <summary>
/// Display the number of finished racing minigames in the selected prefecture in a given location
/// </summary>
internal sealed class SelectedPrefectureRacingView : TextTools.BasicText
{
    [SerializeField] private PlayFabLeaderboardSaveDataHolder _savedData;

    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

    private void Start()
    {
        // The subscription is made in Start and tied to the game object, so it keeps running after
        // Show deactivates the object and can show it again.
        _selectedPrefecture.Property.Subscribe(RefreshView).AddTo(gameObject);
    }

    private void RefreshView(PrefectureData prefectureData)
    {
        var total = (prefectureData?.Locations ?? new LocationData[0])
            .SelectMany(l => l.RacingPuzzles);

        var totalCount = total.Count();
        Show(totalCount > 0);

        if (totalCount == 0)
        {
            return;
        }

        // A racing puzzle counts as done when the leaderboard save data holds a score for it.
        // Example: 1 of 2 gives "1 / 2" followed by the racing flag sprite; 2 of 2 is colored and
        // bold.
        var current = total.Count(b => _savedData.HasScore(b));
        SetText(GetText(current, totalCount));
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private string GetText(int current, int total)
    {
        string text = $"{current} / {total} {TextTools.SpriteUtils.GetSprite("racingFlag")}";
        if (current == total)
        {
            text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
        }

        return text;
    }
}
