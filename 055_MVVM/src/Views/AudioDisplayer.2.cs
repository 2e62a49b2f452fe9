using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace MVVM.Views
{
    /// <summary>
    /// view displayer that display its game object if the selected audio model is not null and has audio
    /// </summary>
    internal sealed class AudioDisplayer : MonoBehaviour
    {
        void Start()
        {
            // Null is tested first so HasAudio is never called on null. A null model or no audio
            // hides the object.
            this.ListenClosestModel<IPlayableAudio>()
                .Subscribe(model => { Display(model != null && model.HasAudio()); })
                .AddTo(this);
        }

        void Display(bool show)
        {
            this.gameObject.SetActive(show);
        }
    }
}
