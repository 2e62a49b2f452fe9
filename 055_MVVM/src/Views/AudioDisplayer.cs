/*
 * Keeps the game object active only while a non-null IPlayableAudio model reports that it has
 * audio.
 */
using Tools;
using UnityEngine;
using Tools.Interfaces;
using UniRx;

namespace MVVM.Views
{
  sealed class AudioDisplayer : MonoBehaviour
  {
    void Start()
    {
      // Started in Start and tied to this component's lifetime, so the subscription keeps running
      // while the object is hidden and can show it again.
      this.ListenClosestModel<IPlayableAudio>()
        .Subscribe(model => Display(model != null && model.HasAudio()))
        .AddTo(this);
    }

    void Display(bool show)
    {
      gameObject.SetActive(show);
    }
  }
}
