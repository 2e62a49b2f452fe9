/*
 * Plays the tooltip's audio on this object's AudioSource each time the parent container publishes
 * a model that has audio, but only while this component is enabled.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tooltips.Views
{
    [RequireComponent(typeof(AudioSource))]
    public class TooltipSoundHandler : MonoBehaviour
    {
        private TooltipModelContainer _data;
        private AudioSource _source;
        /// <summary>
        /// Holds the current subscription: OnEnable replaces it, OnDisable disposes it, and it is
        /// also disposed along with the game object.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            _data = GetComponentInParent<TooltipModelContainer>();
            
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _data.Property.Where(t => t != null && t.Audio != null).Subscribe(
                t =>
                {
                    t.Audio.PlayAudio(_source);
                });
            
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
