/*
 * Lazily created singleton that caches one BoolOption per badge key, so getters and setters for
 * the same key share one option and its reactive property. Storage keys are the badge key with a
 * fixed prefix, and new options start as visible.
 */
using System.Collections.Generic;
using Tools;
using UniRx;

namespace Badges
{
    public class BadgeOptions
    {
        private const string BadgePrefPrefix = "NotifBadge_";

        private static BadgeOptions _instance;
        private const bool DefaultValue = true;

        /// <summary>
        /// The first access creates the instance; there is no locking.
        /// </summary>
        public static BadgeOptions Instance => _instance ??= new BadgeOptions();
        
        private readonly Dictionary<string, BoolOption> _badgeOptions = new();

        public IReadOnlyReactiveProperty<bool> GetBadgeVisibility(string key)
        {
            if (_badgeOptions.TryGetValue(key, out var badgeOption))
                return badgeOption.Property;
            var option = new BoolOption(GetBadgeOptionKey(key), DefaultValue);
            _badgeOptions[key] = option;
            return option.Property;
        }

        /// <summary>
        /// An unseen key gets its option created and cached here, so a later GetBadgeVisibility
        /// call returns the same instance holding this value.
        /// </summary>
        public void SetBadgeVisibility(string key, bool isVisible)
        {
            if (_badgeOptions.TryGetValue(key, out var badgeOption))
                badgeOption.Value = isVisible;
            else
            {
                var option = new BoolOption(GetBadgeOptionKey(key), DefaultValue)
                {
                    Value = isVisible
                };
                _badgeOptions[key] = option;
            }
        }

        private static string GetBadgeOptionKey(string badgeKey)
        {
            return BadgePrefPrefix + badgeKey;
        }
    }
}
