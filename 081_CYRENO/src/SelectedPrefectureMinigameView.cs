/*
 * Shows how many of the selected prefecture's minigames the saved data reports as unlocked, out of
 * the total, and hides its own game object when there are none. It refreshes on each selection
 * change for as long as the object exists.
 */
using System.Linq;
using Minigames;
using TextTools;
using UniRx;
using UnityEngine;

/// <summary>
/// Display the number of finished minigames in the selected prefecture in a given location
/// </summary>
internal sealed class SelectedPrefectureMinigameView : TextTools.BasicText
{
    [SerializeField] private MinigameSavedDataHolder _savedData;

    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

    private void Start()
    {
        // The subscription is made in Start and tied to the game object, not to enable and
        // disable, so it keeps running after RefreshView deactivates the object and can show it
        // again.
        _selectedPrefecture.Property.Subscribe(RefreshView).AddTo(gameObject);
    }

    private void RefreshView(PrefectureData prefectureData)
    {
        // A null selection becomes an empty array, so the total is 0 and the view hides.
        var totalMinigames = (prefectureData?.Locations ?? new LocationData[0])
            .SelectMany(l => l.Minigames);

        var total = totalMinigames.Count();
        Show(total > 0);

        if (total == 0)
        {
            return;
        }

        var current = totalMinigames.Count(b => _savedData.IsGameUnlocked(b.Key));
        SetText(GetText(current, total));
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private string GetText(int current, int total)
    {
        // Example: 2 of 4 gives "2 / 4" followed by the gamepad sprite; 4 of 4 is colored and
        // bold.
        string text = $"{current} / {total} {TextTools.SpriteUtils.GetSprite("gamepad")}";
        if (current == total)
        {
            text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
        }

        return text;
    }
}
