/*
 * Shows how many of the selected location's racing puzzles have a saved leaderboard score, as
 * "scored / total" followed by a racing flag sprite. The view is hidden when there is no location
 * or no puzzles, and it is highlighted once every puzzle has a score.
 */
using System.Linq;
using PlayFabHelper;
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class SelectedLocationRacingGameView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private PlayFabLeaderboardSaveDataHolder _savedData;
        [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            _selectedLocation
                .Property
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void RefreshView(LocationData location)
        {
            if (location == null)
            {
                Show(false);
                return;
            }

            int total = location.RacingPuzzles.Length;
            // Visibility is decided before the early return, so an empty puzzle list hides the
            // view and leaves the old text unchanged.
            Show(total > 0);
            if (total == 0)
            {
                return;
            }
            
            // Each puzzle is passed whole to HasScore rather than by key; for example, scores on 2
            // of 3 puzzles show 2 / 3.
            int current = location.RacingPuzzles.Count(b => _savedData.HasScore(b));
            SetText(GetText(current, total));
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        private string GetText(int current, int total)
        {
            string text = $"{current} / {total} {SpriteUtils.GetSprite("racingFlag")}";
            if (current == total)
            {
                text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
            }

            return text;
        }

        #endregion
    }
}
