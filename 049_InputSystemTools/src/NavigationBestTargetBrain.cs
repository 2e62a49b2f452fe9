using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace InputSystemTools
{
    /// <summary>
    /// Chooses the navigation target nearest in a direction. Rect corners are projected onto the
    /// direction axis and onto its perpendicular.
    /// </summary>
    internal static class NavigationBestTargetBrain
    {
        private static readonly Vector3[] WorldCornersBuffer = new Vector3[4];

        /// <summary>
        /// Lower score is better. Ties keep the earlier candidate because the comparison is strict.
        /// Returns null if no candidate qualifies.
        /// </summary>
        public static IUINavigationTarget TryFindBestCandidate(Vector2 direction, IUINavigationTarget origin,
            IEnumerable<IUINavigationTarget> targets, float perpendicularWeight, Dictionary<UINavigationLayer, IUINavigationTarget> lastSelectedElementsPerLayer)
        {
            direction = direction.normalized;
            // Rotates the direction 90 degrees, e.g. right (1,0) gives (0,1).
            var perpendicular = new Vector2(-direction.y, direction.x);
            GetAxisRanges(origin.RectTransform, direction, perpendicular, out var originMin, out var originMax, out var originPerpMin, out var originPerpMax);
            var originCenter = (originPerpMin + originPerpMax) * 0.5f;
            
            IUINavigationTarget best = null;
            var bestScore = float.PositiveInfinity;
            
            foreach (var candidate in targets)
            {
                if (candidate == origin)
                    continue;
                if (!candidate.IsElligibleForAction())
                    continue;
                if (!IsTargetElligibleForSelection(candidate, origin, direction, lastSelectedElementsPerLayer))
                    continue;
                
                GetAxisRanges(candidate.RectTransform, direction, perpendicular, out var candidateMin, out var candidateMax, out var candidatePerpMin, out var candidatePerpMax);
                // The candidate's far edge must lie more than 2 units beyond the origin's far edge
                // along the direction.
                if (candidateMax - originMax <= 2f) continue; // Such a small difference can create visual bugs (from top to bottom corner for instance).
                
                // Candidates that fully enclose the origin are ignored
                if (candidateMin <= originMin && candidateMax >= originMax && candidatePerpMin <= originPerpMin &&
                    candidatePerpMax >= originPerpMax)
                    continue;
                
                // Primary axis is the position of the element on the chosen direction.
                // If the element is fully one the right (or the top), the gap between its left side (or its bottom) and the origin's right side (its top) is the distance
                var primaryDistance = Mathf.Max(0f, candidateMin - originMax);
                
                // Primary axix can be equal between two elements (vertical buttons in the main menu for instance). In this case, the element that has the most overlap with origin should be preselected.
                // Calculates the overlaping area of minMax values of both buttons (either height or width).
                var overlap = Mathf.Min(originPerpMax, candidatePerpMax) - Mathf.Max(originPerpMin, candidatePerpMin);
                
                // Calculates how much of the smallest element's height (or width) is covered by the overlap
                var smallestSize = Mathf.Min(originPerpMax - originPerpMin, candidatePerpMax - candidatePerpMin);
                // A negative overlap (separated elements) clamps to a ratio of 0, which keeps the
                // full perpendicular cost.
                float overlapRatio;
                // When an element has zero size, touching or overlapping counts as full overlap.
                if (smallestSize <= 0f)
                    overlapRatio = overlap >= 0f ? 1f : 0f;
                else
                    overlapRatio = Mathf.Clamp01(overlap / smallestSize);
                
                // Calculates the perpendicular distance (for instance, if origin's center x is 0, and x center of candidate A is 100, this will return 100. If candidate's B center is -100, this will also return 100)
                var candidatePerpCenter = (candidatePerpMin + candidatePerpMax) * 0.5f;
                // Example: centres 0 and 100 with weight 0.5 give 50. At overlap ratio 0.5 this
                // drops to 25, so a primary gap of 30 scores 55.
                var perpendicularDistance = Mathf.Abs(candidatePerpCenter - originCenter) * perpendicularWeight;
                
                // The greater overlapRatio is, the lesser the perpendicular distance will be
                perpendicularDistance *= (1f - overlapRatio);
                
                // Finally calcultes the score with the distance of the two elements on the chosen direction + the perpendicular distance.
                var score = primaryDistance + perpendicularDistance;
                if (score >= bestScore)
                    continue;
                
                bestScore = score;
                best = candidate;
            }

            return best;
        }

        /// <summary>
        /// Layer rules: same layer or no layer means free access. A restricted layer is entered
        /// only along its access direction, and only onto its remembered element if it has one.
        /// </summary>
        private static bool IsTargetElligibleForSelection(IUINavigationTarget target, IUINavigationTarget origin, Vector2 direction, Dictionary<UINavigationLayer, IUINavigationTarget> lastSelectedElementsPerLayer)
        {
            // If target has no layer or there is no origin, there are no restrictions
            if (target.Layer == null || origin == null)
                return true;
            // If on the same layer, ignore any layer restriction
            if (target.Layer == origin.Layer)
                return true;
            // Now take in count target layer restrictions
            if (target.Layer.RestrictedAccessDirection != Vector2.zero)
            {
                // Only elements that are pointed to the unlock direction are elligible
                if (Vector2.Dot(target.Layer.RestrictedAccessDirection, direction) <= 0)
                    return false;
                // Can be selected if no element is already selected in this layer
                if (!lastSelectedElementsPerLayer.ContainsKey(target.Layer))
                    return true;
                // Can be selected if the target is the chosen element for its layer
                return lastSelectedElementsPerLayer.Values.Contains(target);
            }
            
            // No restriction for target layer: fine.
            return true;
        }
        
        private static void GetAxisRanges(RectTransform rt, Vector2 primaryAxis, Vector2 perpendicularAxis, out float primaryMin, out float primaryMax, out float perpendicularMin, out float perpendicularMax)
        {
            // The shared static buffer avoids an allocation per call, so calls must not overlap.
            rt.GetWorldCorners(WorldCornersBuffer);
            // Infinity seeds let the first corner set both the min and the max.
            primaryMin = perpendicularMin = float.PositiveInfinity;
            primaryMax = perpendicularMax = float.NegativeInfinity;
            foreach (var corner in WorldCornersBuffer)
            {
                // The Vector3 corner converts to Vector2, so z is ignored.
                var projected = Vector2.Dot(corner, primaryAxis);
                primaryMin = Mathf.Min(primaryMin, projected);
                primaryMax = Mathf.Max(primaryMax, projected);
                var projectedPerp = Vector2.Dot(corner, perpendicularAxis);
                perpendicularMin = Mathf.Min(perpendicularMin, projectedPerp);
                perpendicularMax = Mathf.Max(perpendicularMax, projectedPerp);
            }
        }
    }
}
