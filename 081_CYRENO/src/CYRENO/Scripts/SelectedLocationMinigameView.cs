/*
 * Shows how many of the selected location's minigames are unlocked, as "unlocked / total" followed
 * by a gamepad sprite. The view hides itself when there is no location or no minigames, and it is
 * highlighted once all minigames are unlocked.
 */
using System.Linq;
using Minigames;
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class SelectedLocationMinigameView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private MinigameSavedDataHolder _savedData;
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

            int total = location.Minigames.Length;
            // Visibility is set before the zero check, so an empty list hides the view and leaves
            // the old text unchanged.
            Show(total > 0);
            if (total == 0)
            {
                return;
            }
            
            // Counts the minigames whose key the saved data reports as unlocked; for example, 1
            // unlocked out of 3 shows 1 / 3.
            int current = location.Minigames.Count(b => _savedData.IsGameUnlocked(b.Key));
            SetText(GetText(current, total));
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        private string GetText(int current, int total)
        {
            string text = $"{current} / {total} {SpriteUtils.GetSprite("gamepad")}";
            if (current == total)
            {
                text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
            }

            return text;
        }

        #endregion
    }
}
