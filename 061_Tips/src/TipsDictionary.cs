/*
 * Chooses a random tip, falling back to the entry keyed "1" when the prefecture is -2 or no other
 * tip passes the filter.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;

namespace Tips
{
    [CreateAssetMenu(menuName = "Scriptables/Tips/Dictionary")]
    public class TipsDictionary : GameTextDictionaryVariable
    {
        private const string DefaultTipKey = "1";

        public Tip GetDefault() => Get<Tip>(DefaultTipKey);

        public Tip GetRandomTip(int currentPrefecture, int maxPrefecture, int maxGroup) 
        {
            var defaultTip = GetDefault();
            if(currentPrefecture == -2)
                return defaultTip;

            // Excluding the default means GetRandomTip only ever returns it as a fallback.
            var availableTips = Values.Select(e => (Tip)e)
                .Where(tip => tip.Key != DefaultTipKey && FilterTip(tip, currentPrefecture, maxPrefecture, maxGroup))
                .ToArray();

            if (availableTips.Length == 0)
                return defaultTip;

            return availableTips.PickOneRandomElement();
        }
        private Func<Tip, int, int, int, bool> FilterTip = (Tip tip, int prefecture, int maxPrefecture, int maxGroup) =>
        {
            if (tip.OnlyInPrefecture && tip.Prefecture != prefecture)
                return false;
            if (tip.Prefecture > maxPrefecture)
                return false;
            // Group caps apply only to the current prefecture. With prefecture 3 and maxGroup 1, a
            // tip at prefecture 3, group 2 is dropped, while one at prefecture 2, group 5 passes
            // if 2 <= maxPrefecture.
            if (tip.Prefecture == prefecture && tip.Group > maxGroup)
                return false;
            return true;
        };
    }
}
