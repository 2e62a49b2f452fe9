/*
 * Base for badge assets that expose a reactive count and derive visibility from it: a badge shows
 * when its count is above zero, and subclasses that enable the option also require the per-key
 * flag from BadgeOptions.
 */
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Badges
{
    public abstract class BadgeData : ScriptableObject, IKey
    {
        [SerializeField]
        private string _key;
        [SerializeField]
        private int _maxValue = 99;
        protected abstract bool HasVisibilityOption { get; }

        public int MaxValue => _maxValue;

        public abstract IReadOnlyReactiveProperty<int> Property { get; }

        public virtual IReadOnlyReactiveProperty<bool> Visibility {
            get {
                // Each access builds a new combined property; for example, option false with count
                // 3 yields false, and option true with count 0 also yields false.
                if (HasVisibilityOption) return Observable.CombineLatest(BadgeOptions.Instance.GetBadgeVisibility(_key), Property, (v, p) => v && p > 0)
                            .ToReadOnlyReactiveProperty();

                return Property.Select(v => v > 0)
                    .ToReadOnlyReactiveProperty();
            }
        }

        public string Key => _key;
    }
}
