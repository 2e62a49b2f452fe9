/*
 * Shows its own GameObject only while the nearest parent popup model exists and has a cancel
 * button.
 */
namespace Popups.Views
{
    using System;
    using UniRx;
    using UnityEngine;

    public class CancelButtonDisplayView : MonoBehaviour
    {
        private void Start()
        {
            this.GetComponentInParent<PopupModelContainer>().Property.Subscribe(p => {
                this.Show(null != p && p.HasCancelButton);
            }).AddTo(this.gameObject);
        }

        private void Show(bool show)
        {
            this.gameObject.SetActive(show);
        }
    }
}
