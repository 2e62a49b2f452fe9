/*
 * Extension helpers for UI selectables: one checks whether a control can be reached by a pointer
 * at its centre, one checks whether it is active and interactable, and one fires a click without
 * input. The raycast check needs EventSystem.current to be present.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UITools
{
    public static class SelectableExtensions
    {
        public static bool IsClickableAndInteractable(this Selectable selectable)
        {
            if (!selectable.IsActiveAndInteractable())
                return false;

            var recTransform = selectable.GetComponent<RectTransform>();
            // The rect's centre, converted to world space, is used as the pointer position for the
            // raycast.
            var globalPosition = recTransform.TransformPoint(recTransform.rect.center);
            
            var pointerEventData = new PointerEventData(EventSystem.current) { position = globalPosition };
            var raycastResults = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, raycastResults);
            // With several hits, the topmost hit (by canvas sortingOrder, then depth) must lie in
            // the same canvas as the selectable. A single hit counts as reachable and no hit as
            // unreachable.
            if (raycastResults.Count > 1)
                return raycastResults.OrderByDescending(GetRaycastUIPriority).First().gameObject
                           .GetComponentInParent<Canvas>() == selectable.GetComponentInParent<Canvas>();
            if (raycastResults.Count == 1)
                return true; ;

            return false;
        }
        
        private static long GetRaycastUIPriority(RaycastResult raycastResult)
        {
            // Sorting order dominates depth: order 2 at depth 15 scores 20015, which beats order 1
            // at depth 900 with 10900.
            return raycastResult.gameObject.GetComponentInParent<Canvas>().sortingOrder * 10000L + raycastResult.depth;
        }

        public static bool IsActiveAndInteractable(this Selectable selectable)
        {
            return selectable.IsInteractable() && selectable.isActiveAndEnabled && selectable.gameObject.activeInHierarchy;
        }
        
        public static void SimulateClick(this IPointerClickHandler selectable) 
        {
            // Skips anything that is not a MonoBehaviour, plus destroyed or inactive components;
            // the synthetic event carries only the left button.
            if (!(selectable is MonoBehaviour m) || m == null || !m.isActiveAndEnabled)
                return;
            
            var pointerEventData = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            (selectable).OnPointerClick(pointerEventData);
        }
    }
}
