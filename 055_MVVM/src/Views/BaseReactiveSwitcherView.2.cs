/*
 * Switches between two serialized GameObjects using a boolean that subclasses derive in
 * ShouldDisplay, so exactly one is active after each model value. The subscription is made once in
 * Start and disposed with this component through AddTo(this).
 */
using Tools;
using UniRx;
using UnityEngine;

namespace MVVM.Views
{
    public abstract class BaseReactiveSwitcherView<T> : MonoBehaviour
    {
        [SerializeField] private GameObject _displayAtTrueObject;
        [SerializeField] private GameObject _displayAtFalseObject;

        protected abstract bool ShouldDisplay(T model);

        #region Unity

        private void Start()
        {
            // Subscribed once and tied to the object's lifetime.
            this.ListenClosestModel<T>()
                .Subscribe(model =>
                {
                    // No model counts as false, so _displayAtFalseObject is the one shown.
                    if (model == null)
                    {
                        Display(false);
                        return;
                    }

                    Display(ShouldDisplay(model));
                })
                .AddTo(this);
        }

        #endregion

        /// <summary>
        /// Both objects must be assigned in the Inspector, since SetActive is called on each.
        /// </summary>
        private void Display(bool show)
        {
            _displayAtTrueObject.SetActive(show);
            _displayAtFalseObject.SetActive(!show);
        }
    }
}
