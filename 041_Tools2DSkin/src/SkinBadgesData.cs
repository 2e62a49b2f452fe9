/*
 * Badge asset whose value is the number of skin badges in the saved badge data, updated
 * reactively, with an inspector switch for its visibility option.
 */
using Badges;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Skin Badge")]
    public class SkinBadgesData : BadgeData
    {
        [SerializeField]
        private SkinBadgesSavedDataHolder _badgesSaveData = default;

        public override IReadOnlyReactiveProperty<int> Property => _badgesSaveData.Badges.ObserveCountChanged(true).ToReadOnlyReactiveProperty();

        [SerializeField]
        private bool _hasVisibilityOption = true;

        protected override bool HasVisibilityOption => _hasVisibilityOption;
    }
}
