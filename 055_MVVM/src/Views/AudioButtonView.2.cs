/*
 * On click, looks up an IPlayableAudio model and has it play through the AudioSource found on this
 * object or a parent.
 */
using Tools;
using Tools.Interfaces;
using UITools;
using UnityEngine;

namespace MVVM.Views
{
    /// <summary>
    /// Make the button play a IPlayable Audio model.
    /// </summary>
    internal sealed class AudioButtonView : BasicButton
    {
        private AudioSource _source;

        private void Awake()
        {
            _source = GetComponentInParent<AudioSource>();
        }

        protected override void ClickAction()
        {
            var model = this.GetModel<IPlayableAudio>();
            // When no model is found nothing plays; _source is passed as found in Awake.
            model?.PlayAudio(_source);
        }
    }
}
