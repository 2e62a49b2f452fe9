/*
 * Moves the tutorial panel to the bottom, top or middle of its parent whenever a non-null step
 * brings a different box position, running its reversed animators first. Only the vertical
 * anchors, pivot and offset change.
 */
using Tools;
using UnityEngine;
using UniRx;
using UITools.Animation;

namespace Tutorial.Views
{
    public class TutorialPanelPositioner : MonoBehaviour
    {
        [SerializeField] private float _padding;

        [SerializeField] private BasicReversedAnimator[] _animators;

        private RectTransform _rectTransform;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        void Start()
        {
            TutorialManager.Instance.CurrentTutorialStep
                .Where(s => s != null)
                .Select(s => s.BoxPosition)
                .DistinctUntilChanged()
                .Subscribe(ChangePanelPosition)
                .AddTo(gameObject);
        }

        private void ChangePanelPosition(TutorialStep.Position position)
        {
            _animators.ForEach(a => a.Animate(null, 0, -1));

            Debug.Log("ChangePanelPosition: " + position);

            float aMin = 0;
            float aMax = 0;
            float piv = 0;
            float pos = 0;

            // Lower anchors and pivots at 0 and raises the panel by the padding; Upper uses 1 and
            // lowers it; Center uses 0.5 with no offset. With padding 20, Upper gives
            // anchoredPosition (0, -20).
            switch (position)
            {
                case TutorialStep.Position.Lower:
                    aMax = aMin = piv = 0;
                    pos = _padding;
                    break;

                case TutorialStep.Position.Upper:
                    aMax = aMin = piv = 1;
                    pos = -_padding;
                    break;

                case TutorialStep.Position.Center:
                    aMax = aMin = piv = 0.5f;
                    break;
            }

            _rectTransform.anchorMin = new Vector2(_rectTransform.anchorMin.x, aMin);
            _rectTransform.anchorMax = new Vector2(_rectTransform.anchorMax.x, aMax);
            _rectTransform.pivot = new Vector2(_rectTransform.pivot.x, piv);
            // This also resets the horizontal offset to 0.
            _rectTransform.anchoredPosition = new Vector3(0, pos, 0);
        }
    }
}
