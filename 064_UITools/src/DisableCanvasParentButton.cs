/*
 * Button that deactivates the GameObject of its nearest parent Canvas on click; the Canvas is
 * looked up once in Awake.
 */
using Tools;
using UnityEngine;

namespace UITools
{
    internal sealed class DisableCanvasParentButton : BasicButton
    {
        private Canvas _canvas;

        private void Awake()
        {
            _canvas = GetComponentInParent<Canvas>();
        }

        protected override void ClickAction()
        {
            _canvas.gameObject.SetActive(false);
        }
    }
}
