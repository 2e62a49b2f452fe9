/*
 * When ClickAction runs, plays the parent container's conjugated entry audio through the parent
 * AudioSource, which is cached once in Awake; does nothing when no entry is set.
 */
using UnityEngine;
using UITools;
using Tools.Interfaces;

internal sealed class ConjugatedEntryAudioButton : BasicButton
{
    private AudioSource _source;

    private void Awake()
    {
        _source = GetComponentInParent<AudioSource>();
    }

    protected override void ClickAction()
    {
        GetComponentInParent<ConjugatedEntryDataContainer>().Property.Value?.PlayAudio(_source);
    }
}
