/*
 * Displays the current prefecture's map highlight sprite and updates it on every change of the
 * current prefecture holder. The image is hidden when there is no prefecture or the prefecture has
 * no highlight.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    public class PrefectureHighlighterOnMap : BasicImage
    {
        #region EXPOSED_FIELDS

        [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            _currentPrefecture
                .Property
                .Subscribe(OnCurrentPrefectureChanged)
                .AddTo(gameObject);
        }

        #endregion
        
        #region Private methods

        private void OnCurrentPrefectureChanged(PrefectureData prefecture)
        {
            if (prefecture == null || prefecture.MapHighlight == null)
            {
                SetEnable(false);
                return;
            }

            // The image is enabled before the sprite is assigned; in the hidden case the previous
            // sprite is left in place, just disabled.
            SetEnable(true);
            SetSprite(prefecture.MapHighlight);
        }

        #endregion
    }
}
