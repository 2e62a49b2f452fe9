/*
 * Abstract toggle whose speaker sprite and background colour switch between muted and unmuted
 * looks. Subclasses implement EnableSound. SetEnabled applies the sound change and then redraws
 * from EnableProperty, and Start draws the initial state once.
 */
using System;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [Obsolete]
    public abstract class MuteSoundBaseToggle : ReactiveToggle
    {
        [SerializeField] private Image _speakerImage;

        [SerializeField] private Sprite _muteSprite;
        [SerializeField] private Sprite _notMuteSprite;

        [SerializeField] private GameColor _muteColor;
        [SerializeField] private GameColor _notMuteColor;

        [SerializeField] GameColorApplier _backgroundColorApplier;

        protected abstract void EnableSound(bool isEnable);

        private void Start()
        {
            RefreshView();
        }

        protected override void SetEnabled(bool isEnabled)
        {
            EnableSound(isEnabled);
            RefreshView();
        }

        private void RefreshView()
        {
            // True means sound is on, which selects the not-mute sprite and colour.
            var isEnable = EnableProperty.Value;

            _speakerImage.sprite = isEnable ? _notMuteSprite : _muteSprite;

            _backgroundColorApplier.OverrideColor(isEnable ? _notMuteColor : _muteColor);
        }
    }
}
