/*
 * Shows star progress for all battles across every location of the selected prefecture, as "earned
 * / possible" with three stars per battle. It subscribes only while enabled. Unlike the
 * per-location view it never hides itself: a null prefecture gives empty text, and a prefecture
 * with no battles shows 0 / 0, highlighted because the two counts are equal.
 */
using System.Linq;
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class SelectedPrefectureBattlesView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private BattleSavedDataHolder _battleSavedData;
        [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

        #endregion

        #region FIELDS

        /// <summary>
        /// Holds the subscription made on enable; it is replaced on each enable and disposed on
        /// disable and on destroy.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        #endregion

        #region UNITY_CALLBACKS

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _selectedPrefecture
                .Property
                .Subscribe(p => SetText(GetText(p)));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        #endregion

        #region Private methods

        private string GetText(PrefectureData prefectureData)
        {
            if (prefectureData == null)
            {
                return "";
            }

            // This sequence is lazy and is enumerated twice, once to count the battles and once to
            // sum their stars.
            var battles = prefectureData.Locations.SelectMany(l => l.Battles);
            // Example: two locations with 2 and 3 battles give 15 possible stars.
            int total = 3 * battles.Count();
            int current = battles.Sum(b => _battleSavedData.GetStars(b.Key));
            string text = $"{current} / {total} {SpriteUtils.GetSprite("Star")}";
            if (total == current)
            {
                text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
            }

            return text;
        }

        #endregion
    }
}
