/*
 * Shows star progress for the selected location's battles as "earned / possible" followed by a
 * star sprite. Each battle is worth three stars. The view hides itself when no location is
 * selected or the location has no battles, and a fully starred location is colored and bolded.
 */
using System.Linq;
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class SelectedLocationBattlesView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private BattleSavedDataHolder _battleSavedData;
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
                // Deactivating the GameObject does not end the subscription made in Start, so a
                // later selection that has battles shows the view again.
                Show(false);
                return;
            }

            BattleData[] battles = location.Battles;
            // Example: 4 battles give a total of 12 possible stars.
            int total = 3 * battles.Count();
            if (total == 0)
            {
                Show(false);
                return;
            }

            Show(true);
            // Sums the stars saved for each battle key; for example, 3, 2 and 0 stars across three
            // battles give 5 / 9.
            int current = battles.Sum(b => _battleSavedData.GetStars(b.Key));
            SetText(GetText(current, total));
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        private string GetText(int current, int total)
        {
            string text = $"{current} / {total} {SpriteUtils.GetSprite("Star")}";
            // Uses an equality test only, so a count that differs from the total in either
            // direction stays uncolored.
            if (total == current)
            {
                text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
            }

            return text;
        }

        #endregion
    }
}
