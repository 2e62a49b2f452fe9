using System;
using Tools;
using UniRx;
using UnityEngine;

namespace MVVM.Views
{
    /// <summary>
    /// generic view displayer that display its game object's game object if the selected model is not null and its logic
    /// depends on abstract function ShouldDisplay(T model). Sections that inherit from this model decide whether or not to show the 
    /// game object as they implement the abstract function
    /// </summary>
    public abstract class BaseReactiveDisplayerView<T> : MonoBehaviour
    {
        void Start()
        {
            this.ListenClosestModel<T>().Subscribe(model =>
            {
                // Null is handled here so ShouldDisplay never receives a null model and subclasses
                // need no null check.
                if (model == null)
                {
                    Display(false);
                    return;
                }

                Display(ShouldDisplay(
                    model)); //the sections that inherit from this class decide the logic to show this game object. ex time is or ended.
            }).AddTo(this);
        }

        void Display(bool show)
        {
            this.gameObject.SetActive(show);
        }

        /// <summary>
        /// Called only with a non-null model. Returning true activates this game object and false
        /// deactivates it.
        /// </summary>
        protected abstract bool ShouldDisplay(T model);
    }
}
