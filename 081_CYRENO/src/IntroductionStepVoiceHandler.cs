/*
 * Plays each introduction step's voice clip on this object's AudioSource as the parent container
 * reports step changes; a null step or a step without a clip leaves current audio untouched.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class IntroductionStepVoiceHandler : MonoBehaviour
{
    private AudioSource _source;

    private void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    private void Start()
    {
        GetComponentInParent<IntroductionDataContainer>().OnStepChanged.Subscribe(OnStepChanged).AddTo(gameObject);
    }

    private void OnStepChanged(IntroductionData.Step step)
    {
        if (step == null || step.VoiceClip == null)
        {
            return;
        }
        
        // Stopping the source first cuts off the previous step's voice, so consecutive step voices
        // do not overlap on this source.
        _source.Stop();
        _source.PlayOneShot(step.VoiceClip);
    }
}
