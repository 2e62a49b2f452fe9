using UniRx;
using UnityEngine;

namespace InputSystemTools
{
    /// <summary>
    /// An element that directional UI navigation can select and act on within a layer.
    /// </summary>
    public interface IUINavigationTarget
    {
        RectTransform RectTransform { get; }
        void PerformAction();
        IReadOnlyReactiveProperty<bool> IsSelected { get; }
        void Select(bool refreshPosition);
        void UnSelect();
        int Priority { get; }
        string Name { get; }
        bool IsElligibleForAction();
        UINavigationLayer Layer { get; }
        IUINavigationTarget GetNextElement(Vector2 direction);
        void ExecuteNavigationOverrideAction(Vector2 direction);
        /// <summary>
        /// Checked per direction, so an element can override some directions and leave the others
        /// to default navigation.
        /// </summary>
        bool HasNavigationOverrideAction(Vector2 direction);
        /// <summary>
        /// is origin has the best candidate from the layer in the direction
        /// </summary>
        /// <param name="origin">origin target</param>
        /// <param name="layer"> layer</param>
        /// <param name="direction"> direction</param>
        bool IsBestCandidateFromLayer(IUINavigationTarget origin, UINavigationLayer layer, Vector2 direction);

    }
}
