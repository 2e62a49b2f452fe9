/*
 * Places the tooltip relative to its click position each time the parent container publishes a
 * non-null model. The third of the screen width holding the click picks a horizontal pivot, which
 * also sets the layout group's child alignment. The vertical pivot comes from the click height and
 * an estimate of how tall the tooltip will be. The tooltip is then moved away from the click by
 * the model's vertical offset, in the direction that pivot gives.
 */
using System;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tooltips.Views
{
    public class TooltipPositionnerView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _tooltipTransform;
        [SerializeField]
        private HorizontalLayoutGroup _horizontalLayout;

        private void Start()
        {
            // Null models are filtered out, so clearing the tooltip leaves its last position in
            // place.
            GetComponentInParent<TooltipModelContainer>().Property.Where(t => t != null).Subscribe(RefreshTooltipPosition).AddTo(gameObject);
        }

        private void RefreshTooltipPosition(TooltipModel tooltip)
        {
            VerticalPivot verticalPivot = GetVerticalPivot(tooltip);
            HorizontalPivot horizontalPivot = GetHorizontalPivot(tooltip);
            _tooltipTransform.pivot = new Vector2(GetHorizontalPivotValue(horizontalPivot), GetVerticalPivotValue(verticalPivot));
            _tooltipTransform.transform.position = GetTooltipPositionFromVerticalPivot(tooltip, verticalPivot);
            _horizontalLayout.childAlignment = GetAnchorFromHorizontalPivot(horizontalPivot);
        }

        /// <summary>
        /// Integer division: on a 1920-wide screen, x below 640 gives Left, x above 1280 gives
        /// Right, and 640 to 1280 inclusive gives Middle.
        /// </summary>
        private HorizontalPivot GetHorizontalPivot(TooltipModel tooltip)
        {
            if (tooltip.ClickPosition.x < Screen.width / 3)
            {
                return HorizontalPivot.Left;
            }

            if (tooltip.ClickPosition.x > 2 * Screen.width / 3)
            {
                return HorizontalPivot.Right;
            }

            return HorizontalPivot.Middle;
        }
        
        private float GetHorizontalPivotValue(HorizontalPivot pivot)
        {
            switch (pivot)
            {
                case HorizontalPivot.Left:
                    return 0;
                case HorizontalPivot.Middle:
                    return 0.5f;
                case HorizontalPivot.Right:
                    return 1;
                default:
                    return 0.5f;
            }
        }

        private TextAnchor GetAnchorFromHorizontalPivot(HorizontalPivot horizontalPivot)
        {
            switch (horizontalPivot)
            {
                case HorizontalPivot.Left:
                    return TextAnchor.UpperLeft;
                case HorizontalPivot.Middle:
                    return TextAnchor.UpperCenter;
                case HorizontalPivot.Right:
                    return TextAnchor.UpperRight;;
                default:
                    return TextAnchor.UpperCenter;
            }
        }

        /// <summary>
        /// Big tooltips use three bands and small ones split at half height. On a 1080-high screen,
        /// a big tooltip clicked at y 750 (at or above 720) gets Bottom and one at y 500 gets
        /// Middle.
        /// </summary>
        private VerticalPivot GetVerticalPivot(TooltipModel tooltip)
        {
            if (IsProbablyBigTooltip(tooltip))
            {
                if (tooltip.ClickPosition.y < Screen.height / 3)
                {
                    return VerticalPivot.Top;
                }

                if (tooltip.ClickPosition.y >= 2 * Screen.height / 3)
                {
                    return VerticalPivot.Bottom;
                }

                return VerticalPivot.Middle;
            }
            else
            {
                if (tooltip.ClickPosition.y < Screen.height / 2)
                {
                    return VerticalPivot.Top;
                }

                return VerticalPivot.Bottom;
            }
        }

        /// <summary>
        /// Rough height in lines: a title counts 1, an image 2, and each text body 1 plus its
        /// GetNewLineNumber count plus one line per 50 characters. With a title and a 200-character
        /// text whose count is 1, that is 1 + 1 + 1 + 4 = 7, so big.
        /// </summary>
        private bool IsProbablyBigTooltip(TooltipModel tooltipModel)
        {
            float nbLines = 0;
            if (tooltipModel.HasTitle)
            {
                nbLines++;
            }

            if (tooltipModel.HasImage)
            {
                nbLines += 2;
            }

            if (tooltipModel.HasSubText)
            {
                nbLines += 1 + tooltipModel.SubText.GetNewLineNumber();
                nbLines += GetTextLengthWeight(tooltipModel.SubText);
            }

            if (tooltipModel.HasText)
            {
                nbLines += 1 + tooltipModel.Text.GetNewLineNumber();
                nbLines += GetTextLengthWeight(tooltipModel.Text);
            }

            return nbLines >= 7;
        }

        /// <summary>
        /// The division is in float, so 75 characters add 1.5 lines.
        /// </summary>
        private float GetTextLengthWeight(string text)
        {
            float numberCharactersPerLine = 50;

            return text.Length / numberCharactersPerLine;
        }

        /// <summary>
        /// Top maps to pivot y 0, so the rect's bottom edge sits at its position and the tooltip
        /// extends upward; Bottom maps to 1, so it extends downward.
        /// </summary>
        private float GetVerticalPivotValue(VerticalPivot pivot)
        {
            switch (pivot)
            {
                case VerticalPivot.Top:
                    return 0;
                case VerticalPivot.Middle:
                    return 0.5f;
                case VerticalPivot.Bottom:
                    return 1;
                default:
                    return 0.5f;
            }
        }

        /// <summary>
        /// A click at (500, 300) with offset 60 and a Top pivot gives (500, 360); Middle leaves the
        /// click point unchanged.
        /// </summary>
        private Vector3 GetTooltipPositionFromVerticalPivot(TooltipModel tooltip, VerticalPivot pivot)
        {
            Vector2 vectorDelta = GetVectorDeltaFromVerticalPivot(pivot);
            return tooltip.ClickPosition + vectorDelta * tooltip.VerticalOffset;
        }

        private Vector2 GetVectorDeltaFromVerticalPivot(VerticalPivot pivot)
        {
            switch (pivot)
            {
                case VerticalPivot.Top:
                    return Vector2.up;
                case VerticalPivot.Middle:
                    return Vector2.zero;
                case VerticalPivot.Bottom:
                    return Vector2.down;
                default:
                    return Vector2.zero;
            }
        }
        
        private enum VerticalPivot
        {
            Top,
            Middle,
            Bottom
        }

        private enum HorizontalPivot
        {
            Left,
            Middle,
            Right
        }
    }
}
