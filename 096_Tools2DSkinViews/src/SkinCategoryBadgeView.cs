/*
 * Shows a badge on a category row when badges are visible and at least one skin in that row's
 * category has a saved badge. It re-checks whenever the badge visibility or the number of saved
 * badges changes.
 */
using System.Linq;
using Badges;
using UITools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinCategoryBadgeView : WidgetWithContent
    {
        [SerializeField] 
        private BadgeData _skinBadge;

        [SerializeField] 
        private SkinBadgesSavedDataHolder _badgesSaveData;

        [SerializeField] 
        private AvailableSkinsRuntimeData _availableSkinData;

        private SkinSelectionElementDataContainer _data;

        private void Awake()
        {
            _data = GetComponentInParent<SkinSelectionElementDataContainer>();
        }

        private void Start()
        {
            // Passing true to ObserveCountChanged emits the current count at once, so
            // CombineLatest can fire as soon as Visibility has a value.
            _skinBadge.Visibility.CombineLatest(_badgesSaveData.Badges.ObserveCountChanged(true), (v, c) => (v, c))
                .Subscribe(t => { OnDataChanged(t.v); }).AddTo(gameObject);
        }

        private void OnDataChanged(bool visibility)
        {
            if (!visibility)
            {
                Show(false);
                return;
            }
            // Any stops at the first badged skin; an empty category gives false and hides the
            // badge.
            bool hasBadge = _availableSkinData.GetAllSkins(_data.Category).Any(s => _badgesSaveData.HasBadge(s));
            Show(hasBadge);
        }
    }
}
