/*
 * Binds a toggle to the option that disables automatic dialogue voice playback, exposing its
 * property and writing toggled values back.
 */
using UITools;

public class DisableDialogueVoiceAutoPlayOptionToggle : ReactiveToggle
{
    public override UniRx.IReadOnlyReactiveProperty<bool> EnableProperty => GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Property;

    protected override void SetEnabled(bool isEnabled)
    {
        GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Value = isEnabled;
    }
}
