/*
 * Presents the sum of several badges' values as one badge, counting a child only while its
 * Visibility is true: children at 3 (visible) and 5 (hidden) give 3.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace Badges
{
    [CreateAssetMenu(menuName = "Scriptables/Badges/Combined Badge Data")]
    public class CombinedBadgeData : BadgeData
    {
        [SerializeField] private BadgeData[] _badges;
        public override IReadOnlyReactiveProperty<int> Property => _badges
            .Select(p => p.Property.CombineLatest(p.Visibility, (pp, pv) => pv ? pp : 0))
            .CombineLatest().Select(values => values.Sum()).ToReadOnlyReactiveProperty();

        protected override bool HasVisibilityOption => false;
    }
}
