/*
 * Clicking the button toggles pause on the SpeechBubbleDisplayer found on this object or a parent.
 */
using UnityEngine;
using UITools;

namespace SpeechBubble.Views
{
    internal sealed class SpeechBubblePauseToggleButton : BasicButton
    {
        #region Overriden
        protected override void ClickAction()
        {
            GetComponentInParent<SpeechBubbleDisplayer>().TogglePause();
        }
        #endregion Overriden
    }
}
