/*
 * Frames the element a tutorial step highlights by sizing four mask rectangles around it. Three
 * frames after each step change, it finds the first TutorialHighlightedElement with the step's key
 * and index. It then stretches the left and right masks to the target's edges and centers the top
 * and bottom masks on it. No step or no key hides it, as does finishing the tutorial.
 */
using System.Linq;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace Tutorial.Views
{
    public class TutorialHighlighterView : WidgetWithContent
    {
        private const float PaddingPixels = 10;
        
        [SerializeField] private RectTransform _left;
        [SerializeField] private RectTransform _right;
        [SerializeField] private RectTransform _top;
        [SerializeField] private RectTransform _bottom;

        private TutorialManager TutoManager => TutorialManager.Instance;
        private RectTransform _rectTransform;
        
        private void Start()
        {
            // GetComponentInParent checks this GameObject first, so this is the view's own
            // RectTransform when it has one.
            _rectTransform = GetComponentInParent<RectTransform>();
            
            TutoManager.OnTutorialFinished.Subscribe(_ =>
            {
                Show(false);
            }).AddTo(gameObject);
            
            TutoManager.CurrentTutorialStep.DelayFrame(3).Subscribe(DisplayHighlighterIfNeeded).AddTo(gameObject);
            Show(false);
        }

        private void DisplayHighlighterIfNeeded(TutorialStep step)
        {
            if (step == null || string.IsNullOrEmpty(step.HighlightedElementKey))
            {
                Show(false);
                return;
            }

            TutorialHighlightedElement element = Object.FindObjectsOfType<TutorialHighlightedElement>()?.Where(e =>
                e.Key == step.HighlightedElementKey &&
                (step.HighlightedElementIndex < 0 || e.GetIndex() == step.HighlightedElementIndex)).FirstOrDefault();
            // When no element matches, the masks and visibility keep their previous state.
            if (element == null) return;
            
            HighlightElement(element.RectTransform);
            Show(true);
        }

        private void HighlightElement(RectTransform target)
        {
            Vector2 realCenter = target.GetRealCenterWorldPosition();
            float targetWidth = target.rect.width;
            float targetHeight = target.rect.height;
            
            float panelWidth = _rectTransform.rect.width;
            float panelHeight = _rectTransform.rect.height;

            Vector2 localPoint;
            // A null camera treats the world center as a screen point, which holds for an overlay
            // canvas; the result is relative to the panel's pivot.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, realCenter, null, out localPoint);

            // Adding half the panel size moves the origin to the bottom-left corner for a centered
            // pivot; e.g. panel width 1080 and local x -100 give 440.
            Vector2 targetLocalCenter = new Vector2(
                panelWidth / 2f + localPoint.x,
                panelHeight / 2f + localPoint.y);
            
            // With target width 120 and padding 10, left is 440 - 60 - 10 = 370 and right is 1080
            // - 500 - 10 = 570.
            _left.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetLocalCenter.x - targetWidth / 2 - PaddingPixels);
            _right.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, panelWidth - (targetLocalCenter.x + targetWidth / 2) - PaddingPixels);
            
            _top.position = new Vector3(realCenter.x, _top.position.y, _top.position.z);
            _top.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, target.rect.width + 20);
            _top.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, panelHeight - (targetLocalCenter.y + targetHeight / 2) - PaddingPixels);
            
            _bottom.position = new Vector3(realCenter.x, _bottom.position.y, _bottom.position.z);
            _bottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, target.rect.width + 20);
            _bottom.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, targetLocalCenter.y - targetHeight / 2 - PaddingPixels);
        }
    }
}
