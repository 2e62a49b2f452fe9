/*
 * Closes the enclosing tooltip screen when a touch goes down anywhere, except for a touch that
 * lands on this object. A pointer-down on this object sets a mute flag. LateUpdate then skips the
 * close for that touch and clears the flag at the end of every frame, so the mute lasts only one
 * frame.
 */
using InputSystemTools;
using Tools.Interfaces;
using UIFlow;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tooltips
{
    internal class TooltipAutoCloser : MonoBehaviour, IPointerDownHandler, IMutable, IPointerClickHandler, IPointerUpHandler
    {
        /// <summary>
        /// When false, pointer-down never mutes, so even a touch on the tooltip itself closes it.
        /// </summary>
        [SerializeField] private bool _preventCloseWhenClickingOnTheTooltip = true;

        private bool _mute;

        public bool IsMute => _mute;

        public void Mute()
        {
            _mute = true;
        }

        /// <summary>
        /// The EventSystem raises this during Update. That comes before LateUpdate in the same
        /// frame, so the mute is already set when the close check runs.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (_preventCloseWhenClickingOnTheTooltip)
            {
                Mute();
            }
        }

        public void Unmute()
        {
            _mute = false;
        }

        void LateUpdate()
        {
            // GetComponentInParent also searches this GameObject itself, so the UIScreenDisplayer
            // can sit on the same object.
            if (InputUtils.IsTouchDown() && !IsMute)
            {
                GetComponentInParent<UIScreenDisplayer>().Screen.Close();
            }

            // Runs whether or not a close happened, so a mute from this frame never suppresses a
            // touch in a later frame.
            Unmute();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
