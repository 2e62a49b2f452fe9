/*
 * Keeps this text in step with the footer button text of the popup model in a parent container,
 * and clears it when the model is null.
 */
using UIFlow;
using UITools;
using UniRx;

using UnityEngine;

namespace Popups.Views
{
    public class FottoerButtonTextView : TextTools.BasicText
    {
        void Start()
        {
            // AddTo ends the subscription when this GameObject is destroyed.
            GetComponentInParent<PopupModelContainer>().Property
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(PopupModel model) 
        {
            if (model == null) 
            {
                SetText("");
                return;
            }
            SetText(model.FooterButtonText);
        }
    }
}
