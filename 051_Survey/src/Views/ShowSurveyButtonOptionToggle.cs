/*
 * Toggle bound to the shared show-survey option. It reads the option's property for its state and
 * writes the new value back when the toggle changes.
 */
using UITools;
using UniRx;

namespace Survey.Views
{
    internal sealed class ShowSurveyButtonOptionToggle : ReactiveToggle
    {
        public override IReadOnlyReactiveProperty<bool> EnableProperty => SurveyOptions.Instance.ShowSurveyButton.Property;

        protected override void SetEnabled(bool isEnabled)
        {
            SurveyOptions.Instance.ShowSurveyButton.Value = isEnabled;
        }
    }
}
