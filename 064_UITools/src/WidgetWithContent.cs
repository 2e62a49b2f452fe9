/*
 * Base widget that shows or hides a separate content GameObject and calls the OnShow or OnHide
 * hook, which subclasses can override.
 */
namespace UITools
{
    using System;
    using Tools;
    using UnityEngine;

    public class WidgetWithContent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _content;

        public virtual void Show(bool show)
        {
            if (_content == null)
            {
                // A missing content reference throws, with the widget's hierarchy name in the
                // message.
                throw new NullReferenceException($"Content missing from widget: {gameObject.GetHierarchyName()}");
            }

            // Content is switched before the hook runs, so overrides see the new state. Hooks run
            // even when the state does not change.
            _content.SetActive(show);
            
            if (show)
            {
                OnShow();
            }
            else
            {
                OnHide();
            }
        }

        public void Hide()
        {
            Show(false);
        }

        public virtual void OnShow()
        {
            
        }

        public virtual void OnHide()
        {

        }

        protected bool IsShown()
        {
            // activeSelf reads only the content's own flag, so this is true even while a parent is
            // inactive.
            return _content.activeSelf;
        }
    }
}
