using UnityEngine;
using UnityEngine.UI;

namespace InputSystemTools.Views
{
    /// <summary>
    /// Do not work with canvas that have rotation or size that change.
    /// the Rect need to have a specific 
    /// script extension method SetAtMousePosition()
    /// 
    /// easier to use UIElementTouchFollower as pivot of 0,0 than fiddly works.
    /// child of the UIElementTouchFollower should have pivot of 1,0
    /// </summary>
    public class UIElementTouchFollower : MonoBehaviour
    {
        private RectTransform _canvasTransform;
        private RectTransform _rectTransform;
        private void Awake()
        {
            // Needs a CanvasScaler on a parent. Its RectTransform is the reference for placing at
            // the mouse position.
            _canvasTransform = GetComponentInParent<CanvasScaler>()
            .GetComponent<RectTransform>();
            _rectTransform = GetComponent<RectTransform>();

            // Anchors at the parent's bottom-left corner (0,0), so the position is measured from
            // there.
            _rectTransform.anchorMin = Vector2.zero;
            _rectTransform.anchorMax = Vector2.zero;
        }

        private void OnEnable()
        {
            Refresh();
        }

        /// <summary>
        /// Repositions every frame while enabled.
        /// </summary>
        private void Update()
        {
        Refresh();
        }

        private void Refresh()
        {
            _rectTransform.SetAtMousePosition(_canvasTransform);
                
        }
    }
}
