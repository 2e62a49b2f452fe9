/*
 * A toggle whose shown state follows the PlayFab-enabled option, and which writes the user's
 * choice back into that option.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper.Views
{
    public class EnablePlayFabToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => PlayFabOptions.Instance.PlayFabIsEnabled.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            PlayFabOptions.Instance.PlayFabIsEnabled.Value = isEnabled;
        }
    }
}
