/*
 * Shows its own GameObject only while the nearest parent popup model exists and has a confirm
 * button.
 */
namespace Popups.Views
{
    using System;
    using UniRx;
    using UnityEngine;

    public class ConfirmButtonDisplayView : MonoBehaviour
    {
        private void Start()
        {
            this.GetComponentInParent<PopupModelContainer>().Property.Subscribe(p => {
                // A null model, such as no popup being set, hides the button.
                this.Show(null != p && p.HasConfirmButton);
            }).AddTo(this.gameObject);
        }

        private void Show(bool show)
        {
            this.gameObject.SetActive(show);
        }
    }
}
