/*
 * Plays an open or close sound on this object's AudioSource when the screen of the nearest parent
 * UIScreenDisplayer joins or leaves the stack. Without such a displayer, the component stays
 * silent.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace UIFlow
{
    [RequireComponent(typeof(AudioSource))]
    internal sealed class UIScreenSoundHandler : MonoBehaviour
    {
        [SerializeField, Header("Optional")]
        private GameSound _openSound;

        [SerializeField]
        private GameSound _closeSound;

        private AudioSource _source;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            var screenDisplayer = GetComponentInParent<UIScreenDisplayer>();
            if (screenDisplayer == null)
            {
                return;
            }
        
            // Skips the value delivered on subscribe, so only later changes play a sound.
            screenDisplayer.Screen.IsInStack
                           .SkipLatestValueOnSubscribe()
                           .Subscribe(OnScreenOpenStateChanged)
                           .AddTo(gameObject);
        }

        private void OnScreenOpenStateChanged(bool isOpened)
        {
            var sound = isOpened ? _openSound : _closeSound;
            // Either sound may be unassigned, which makes that transition silent.
            if (sound == null)
            {
                return;
            }
        
            _source.PlayGameSound(sound);
        }
    }
}
