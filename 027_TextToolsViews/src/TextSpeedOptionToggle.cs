/*
 * Toggle for one text speed: on while the global speed matches it; switching it on sets that
 * speed.
 */
using UniRx;
using UnityEngine;
using UITools;
using Tools;
using System.Linq;
using TMPro;

namespace TextTools.Views
{
    internal sealed class TextSpeedOptionToggle : ReactiveToggle
    {
        [SerializeField]
        private TextSpeedOptions.Speed _speed;

        public override IReadOnlyReactiveProperty<bool> EnableProperty =>
            TextSpeedOptions.Instance.TextSpeed.Property.Select(speed => speed == (int)_speed)
            .ToReactiveProperty();

        protected override void SetEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                TextSpeedOptions.Instance.TextSpeed.Value = (int)_speed;
            }
        }
    }
}
