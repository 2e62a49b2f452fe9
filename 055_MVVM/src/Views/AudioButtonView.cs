/*
 * A button that, on each click, fetches an IPlayableAudio model and asks it to play through an
 * AudioSource found in Awake.
 */
using UITools;
using UnityEngine;
using Tools.Interfaces;
using Tools;

namespace MVVM.Views
{
  sealed class AudioButtonView : BasicButton
  {
    AudioSource _source;

    void Awake()
    {
      // GetComponentInParent also checks this object itself before it walks up the hierarchy.
      _source = GetComponentInParent<AudioSource>();
    }

    protected override void ClickAction()
    {
      // The model is fetched at click time, not cached, so each click uses whatever model is
      // current.
      IPlayableAudio model = this.GetModel<IPlayableAudio>();

      if (model == null)
        return;
      
      model.PlayAudio(_source);
    }
  }
}
