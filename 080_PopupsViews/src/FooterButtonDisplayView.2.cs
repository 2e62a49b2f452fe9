/*
 * Shows its own GameObject only while the nearest parent popup model exists and has a footer
 * button.
 */
namespace Popups.Views
{
    using System;
    using UniRx;
    using UnityEngine;

    public class FooterButtonDisplayView : MonoBehaviour
    {
        private void Start()
        {
            this.GetComponentInParent<PopupModelContainer>().Property.Subscribe(p => {
                this.Show(null != p && p.HasFooterButton);
            }).AddTo(this.gameObject);
        }

        private void Show(bool show)
        {
            // Toggles this whole object, so all children hide and show along with it.
            this.gameObject.SetActive(show);
        }
    }
}
