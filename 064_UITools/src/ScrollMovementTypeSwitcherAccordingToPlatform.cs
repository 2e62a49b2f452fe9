/*
 * At start, chooses the sibling ScrollRect's movement type by platform: Elastic, which lets
 * content overshoot and spring back, when IsMobilePlateform(true) is true, otherwise Clamped,
 * which stops at the edges.
 */
namespace UITools
{
    using Tools;
    using UnityEngine;
    using UnityEngine.UI;
    using static Tools.Utils;
    
    [DisallowMultipleComponent]
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollMovementTypeSwitcherAccordingToPlatform : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<ScrollRect>().movementType = GetMovementType();
        }

        private ScrollRect.MovementType GetMovementType()
        {
            return IsMobilePlateform(true) ? ScrollRect.MovementType.Elastic : ScrollRect.MovementType.Clamped;
        }
    }
}
