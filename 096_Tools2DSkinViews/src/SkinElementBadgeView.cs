/*
 * Shows a badge on one skin element item when badges are visible and that element has a saved
 * badge. It re-evaluates when the item's element, the saved badge count or the visibility changes.
 */
using Badges;
using UITools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinElementBadgeView : WidgetWithContent
    {
        [SerializeField] 
        private SkinBadgesSavedDataHolder _badgesSaveData;

        [SerializeField] 
        private BadgeData _skinBadge;

        private SkinElementDataContainer _skinElementData;

        private void Awake()
        {
            _skinElementData = GetComponentInParent<SkinElementDataContainer>();
        }

        private void Start()
        {
            // CombineLatest fires only after all three sources have emitted; the count is tracked
            // only to trigger re-checks.
            _skinElementData.Property.CombineLatest(_badgesSaveData.Badges.ObserveCountChanged(true), _skinBadge.Visibility, 
                (skinElement, count, v) => (skinElement, count, v)).Subscribe(t => { OnDataChanged(t.skinElement, t.v); }).AddTo(gameObject);
        }

        private void OnDataChanged(SkinElementData skinElement, bool visibility)
        {
            Show(visibility && _badgesSaveData.HasBadge(skinElement));
        }
    }
}
