/*
 * Badge whose count is the sum of its child badges' counts, each child counting only while it is
 * visible. For example, children at 2 (visible) and 5 (hidden) give 2.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace Badges
{
    [CreateAssetMenu(menuName = "Scriptables/Badges/Combined Badge Data")]
    public class CombinedBadgeData : BadgeData
    {
        [SerializeField]
        private BadgeData[] _badges;
        
        public override IReadOnlyReactiveProperty<int> Property => _badges.Select(p=>p.Property
                .CombineLatest(p.Visibility, (pp,pv)=> pv ? pp : 0))
            .CombineLatest()
            .Select(values => values.Sum())
            .ToReadOnlyReactiveProperty();

        /// <summary>
        /// Its own visibility therefore depends only on that sum being above zero.
        /// </summary>
        protected override bool HasVisibilityOption => false;
    }
}
