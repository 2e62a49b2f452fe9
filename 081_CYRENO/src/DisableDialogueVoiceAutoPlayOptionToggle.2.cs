/*
 * Binds a toggle to the option that disables dialogue voice auto-play, reading its reactive state
 * and writing user changes back.
 */
using UITools;
using UniRx;
using UnityEngine;

public class DisableDialogueVoiceAutoPlayOptionToggle : ReactiveToggle
{
    public override IReadOnlyReactiveProperty<bool> EnableProperty => GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Property;

    protected override void SetEnabled(bool isEnabled)
        => GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Value = isEnabled;
}
