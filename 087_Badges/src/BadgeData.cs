using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Badges
{
    public abstract class BadgeData : ScriptableObject, IKey
    {
        [SerializeField] private string _key;
        [SerializeField] private int _maxValue = 99;

        protected abstract bool HasVisibilityOption { get; }

        public abstract IReadOnlyReactiveProperty<int> Property { get; }

        public int MaxValue => _maxValue;

        public string Key => _key;

        /// <summary>
        /// Visible only when the player option is on and the count is above zero. Without the
        /// option, a positive count alone decides. Each read builds a new property.
        /// </summary>
        public virtual IReadOnlyReactiveProperty<bool> Visibility => HasVisibilityOption
                    ? BadgeOptions.Instance.GetBadgeVisibility(_key).CombineLatest(Property, (v, p) => v && p > 0).ToReadOnlyReactiveProperty()
                    : Property.Select(v => v > 0).ToReadOnlyReactiveProperty();
    }

    public class BadgeOptions
    {
        private readonly Dictionary<string, BoolOption> _badgeOptions = new();
        private const string BadgePrefPrefix = "NotifBadge_";

        private static BadgeOptions _instance;

        /// <summary>
        /// Created on first use and shared by all badges.
        /// </summary>
        public static BadgeOptions Instance => _instance ?? (_instance = new BadgeOptions());

        /// <summary>
        /// Badges stay visible until the player switches them off.
        /// </summary>
        private const bool DefaultValue = true;

        /// <summary>
        /// One option is cached per key, so every caller for a key shares the same property. Its
        /// stored name is the prefix plus the badge key.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> GetBadgeVisibility(string key)
        {
            if (_badgeOptions.TryGetValue(key, out var option))
            {
                return option.Property;
            }

            var boolOption = new BoolOption(GetBadgeOptionKey(key), DefaultValue, false);
            _badgeOptions[key] = boolOption;
            return boolOption.Property;
        }

        /// <summary>
        /// A key not seen before gets its option created and cached here, so a later
        /// GetBadgeVisibility returns this value.
        /// </summary>
        public void SetBadgeVisibility(string key, bool isVisible)
        {
            if (_badgeOptions.TryGetValue(key, out var option))
            {
                option.Value = isVisible;
                return;
            }
            var boolOption = new BoolOption(GetBadgeOptionKey(key), DefaultValue,
                false);
            boolOption.Value = isVisible;
            _badgeOptions[key] = boolOption;
        }

        private static string GetBadgeOptionKey(string badgeKey)
        {
            return BadgePrefPrefix + badgeKey;
        }
    }

    /// <summary>
    /// <para>
    /// An utility class to give an <see cref="Tools.ITriggerable"/> context to the badge.
    /// </para>
    /// <para>
    /// By nature <see cref="IKey"/> are meant to be kept as assets to reduce amount of copies in scene and keep badge settings independent of location. <br/>
    /// In that case we need to explicitly indicate another instances required for badges, as their initial value and style might be different in different somewhere in scene.
    /// </para>
    /// </summary>
    internal sealed class BadgeValueSetter : MonoBehaviour, ITriggerable
    {
        [SerializeField] private int _value = 1;

        [SerializeField] private BadgeWithEditableValueData _badge;

        public bool HasNoEffect()
        {
            return _badge == null;
        }

        public void Trigger(GameObject source)
        {
            // Replaces the count rather than adding to it. An unchanged value sends no
            // notification.
            _badge.SetValue(_value);
        }
    }

    public abstract class BadgeWithEditableValueData : BadgeData
    {
        [SerializeField] private bool _hasVisibilityOption = true;

        protected override bool HasVisibilityOption => _hasVisibilityOption;

        public abstract void SetValue(int value, bool forceNotify = false);
    }
}
