/*
 * Shows an arrow beside the button that the current tutorial step asks the player to press. Every
 * step change hides the arrow. Once the text typer finishes the full text, the arrow is placed
 * next to the first matching TutorialNextStepButton and shown, unless the step has no button key
 * or uses the default key. Its position and rotation come from the step's box position and
 * horizontal arrow setting.
 */
using UnityEngine;
using TextTools;
using Tools;
using UnityEngine.UI;
using UniRx;
using System;
using System.Linq;

namespace Tutorial.Views
{
    public class TutorialArrowDisplayer : MonoBehaviour
    {
        /// <summary>
        /// Offset added straight to the world-space coordinates, both outward from the button's top
        /// or bottom edge and inward from its left or right edge.
        /// </summary>
        private const float _deltaPositionPixel = 30;
        [SerializeField] private RectTransform _arrowTransform;
        [SerializeField] private TextTyper _textTyper;
        [SerializeField] private StringDataHolder _defaultButtonKey;

        private TutorialStep CurrentStep => TutoManager.CurrentTutorialStep.Value;
        private TutorialManager TutoManager => TutorialManager.Instance;

        private void Start()
        {
            TutoManager.CurrentTutorialStep.Subscribe(OnTutorialStepChanged).AddTo(gameObject);
        
            _textTyper.OnFullTextTyped.Subscribe(_ => 
            {
                OnTutoStepFullyTyped();
            }).AddTo(gameObject);

            Show(false);
        }

        private void OnTutorialStepChanged(TutorialStep step)
        {
            Show(false);
        }

        private void OnTutoStepFullyTyped()
        {
            if (CurrentStep?.ButtonKey == null || CurrentStep.ButtonKey == _defaultButtonKey.Value) return;
        
            PositionArrow(CurrentStep);
            Show(true);
        }

        private void PositionArrow(TutorialStep step)
        {
            // A negative ButtonIndexArrow accepts any button with the key; otherwise the button's
            // sibling index must equal it, and the first match wins.
            TutorialNextStepButton button = FindObjectsOfType<TutorialNextStepButton>().Where(b => b.Key == step.ButtonKey && (step.ButtonIndexArrow < 0 || step.ButtonIndexArrow == b.transform.GetSiblingIndex())).FirstOrDefault();
            if (button == null) return;

            RectTransform buttonRect = button.GetComponent<RectTransform>();

            Vector2 arrowPosition = GetArrowPosition(step.BoxPosition, buttonRect, step.ArrowHorizontalPositon);
            Quaternion rotation = Quaternion.Euler(0, 0, GetArrowRotation(step.BoxPosition));
            _arrowTransform.SetPositionAndRotation(arrowPosition, rotation);

        }

        private Vector2 GetArrowPosition(TutorialStep.Position boxPosition, RectTransform buttonRect, TutorialStep.HorizontalPosition arrowHorizontalPosition)
        {
            Vector2 realCenter = buttonRect.GetRealCenterWorldPosition();
            (float width, float height) = buttonRect.GetWidthAndHeightInWorldUnits();

            float x = GetArrowXPosition(arrowHorizontalPosition, realCenter, width);

            // Upper puts the arrow above the button's top edge, Lower below its bottom edge, and
            // anything else at its vertical center; e.g. center y 500, height 100, Upper gives 500
            // + 50 + 30 = 580.
            switch (boxPosition)
            {
                case TutorialStep.Position.Upper:
                    return new Vector2(x, realCenter.y + height / 2 + _deltaPositionPixel);
                case TutorialStep.Position.Lower:
                    return new Vector2(x, realCenter.y - height / 2 - _deltaPositionPixel);
                default:
                    return new Vector2(x, realCenter.y);
            }
        }

        private float GetArrowXPosition(TutorialStep.HorizontalPosition arrowHorizontalPosition, Vector2 realCenter, float width)
        {
            // Left and Right inset from the button's edge by the offset; e.g. center x 200, width
            // 120, Left gives 200 - 60 + 30 = 170.
            switch (arrowHorizontalPosition)
            {
                case TutorialStep.HorizontalPosition.Center:
                    return realCenter.x;
                case TutorialStep.HorizontalPosition.Left:
                    return realCenter.x - width / 2 + _deltaPositionPixel;
                case TutorialStep.HorizontalPosition.Right:
                    return realCenter.x + width / 2 - _deltaPositionPixel;
                default:
                    return realCenter.x;
            }
        }

        private float GetArrowRotation(TutorialStep.Position boxPosition)
        {
            // Only Upper turns the arrow 180 degrees about Z.
            if (boxPosition == TutorialStep.Position.Upper) return 180;
            return 0;
        }

        private void Show(bool show)
        {
            _arrowTransform.gameObject.SetActive(show);
        }
    }
}
