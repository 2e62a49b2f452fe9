/*
 * Base for widgets that show or hide a child content object, then call the OnShow or OnHide hook
 * so that subclasses can react.
 */
using System;
using UnityEngine;
using Tools;

namespace UITools
{
    public class WidgetWithContent : MonoBehaviour
    {
        [SerializeField] GameObject _content;

        public virtual void Show(bool show)
        {
            // A missing content object throws with the widget's hierarchy name, so the
            // misconfigured object can be found.
            if (_content == null) { throw new NullReferenceException("Content missing from widget: " + gameObject.GetHierarchyName()); }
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

        public void Hide() { Show(false); }

        public virtual void OnShow() { }
        public virtual void OnHide() { }

        /// <summary>
        /// This reads the content's own active flag, so it can be true even while a parent is
        /// inactive.
        /// </summary>
        protected bool IsShown() { return _content.activeSelf; }
    }
}
