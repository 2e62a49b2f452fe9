/*
 * Shows how many of the selected location's lessons are finished, as "finished / total" followed
 * by a page sprite. The view hides itself when no location is selected or the location has no
 * lessons, and a fully finished set is colored and bolded.
 */
using System.Linq;
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class SelectedLocationLessonsView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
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
                // The subscription made in Start survives deactivation, so later selections can
                // show the view again.
                Show(false);
                return;
            }

            LessonData[] lessons = location.Lessons;
            int total = lessons.Length;
            if (total == 0)
            {
                Show(false);
                return;
            }

            Show(true);
            // Counts the lessons whose key the saved data marks as finished; for example, 2
            // finished out of 5 lessons shows 2 / 5.
            int current = lessons.Count(b => _lessonSavedData.IsLessonFinished(b.Key));
            SetText(GetText(current, total));
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        private string GetText(int current, int total)
        {
            string text = $"{current} / {total} {SpriteUtils.GetSprite("Word_Page")}";
            // Highlights only when every lesson is finished.
            if (total == current)
            {
                text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
            }

            return text;
        }

        #endregion
    }
}
