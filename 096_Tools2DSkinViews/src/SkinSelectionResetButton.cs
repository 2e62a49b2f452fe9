/*
 * Restores the saved skin to a snapshot of how it was when this button was last enabled.
 */
namespace Tools2D.Skin.Views
{
    using Tools;
    using UnityEngine;
    using UITools;
    using UniRx;

    public class SkinSelectionResetButton : BasicButton
    {
        [SerializeField] private SkinSavedDataHolder _skinSavedData;

        private CharacterSkin _previousSkin;

        private void OnEnable()
        {
            // The snapshot is retaken on every enable, so each reset goes back to that moment.
            _previousSkin = _skinSavedData.Skin.Clone();
        }

        protected override void ClickAction()
        {
            _skinSavedData.SetSkin(_previousSkin, true);
        }
    }
}
