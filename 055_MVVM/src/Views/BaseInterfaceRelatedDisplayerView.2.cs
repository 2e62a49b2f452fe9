using System;
using Tools;
using UniRx;
using UnityEngine;

namespace MVVM.Views
{
    /// <summary>
    /// generic view displayer that display its game object's game object if the selected model is not null
    /// </summary>
    public class BaseInterfaceRelatedDisplayerView<T> : MonoBehaviour
    {
        void Start()
        {
            // A null model hides this game object and any other value shows it, re-evaluated on
            // each new value.
            this.ListenClosestModel<T>().Subscribe(model => { Display(model != null); }).AddTo(this);
        }

        void Display(bool show)
        {
            this.gameObject.SetActive(show);
        }
    }
}
