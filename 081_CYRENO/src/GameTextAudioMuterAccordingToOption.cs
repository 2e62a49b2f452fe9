/*
 * Keeps the sibling voice auto-player in line with the dialogue-voice option, disabling it while
 * the option is on and applying every change.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(GameTextAudioAutoPlayer))]
public class GameTextAudioMuterAccordingToOption : MonoBehaviour
{
    private void Start()
    {
        GameOptions.Instance.DisableDialogueVoiceAutoPlaying.Property.Subscribe(OnMuteEnable).AddTo(gameObject);
    }

    private void OnMuteEnable(bool mute)
    {
        GetComponent<GameTextAudioAutoPlayer>().Enable(!mute);
    }
}
