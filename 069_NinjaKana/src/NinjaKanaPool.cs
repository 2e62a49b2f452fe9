/*
 * Shared asset holding the active kana pool and two filtered views of it. Set stores the full pool
 * and precomputes the single-character kana found in neither dakuten dictionary, plus all
 * single-character kana; GetPool then picks one of the three by its two flags.
 */
using Japanese;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    [CreateAssetMenu(menuName = "Scriptables/Ninja Kana/Kana Pool")]
    public class NinjaKanaPool : ScriptableObject
    {
        private readonly ReactiveProperty<string[]> _property = new ReactiveProperty<string[]>(null);
        public IReactiveProperty<string[]> Property => _property;
        private string[] Value => _property.Value;

        /// <summary>
        /// Zero when no pool has been set or it is empty.
        /// </summary>
        public int Length => !Value.IsNullOrEmpty() ? Value.Length : 0;

        public int MaxKana { get; private set; }

        private string[] _basicKanaPool;
        private string[] _poolWithDakuten;

        public void Set(string[] kanaPool, int maxKana)
        {
            // kanaPool must not be null, since the Where calls below throw on null.
            _property.Value = kanaPool;
            // Multi-character entries such as digrams are dropped, as is any character that is a
            // key of either JapaneseConstants dakuten dictionary.
            _basicKanaPool = kanaPool.Where(k => k.Length == 1 
            && !JapaneseConstants.FirstDakutenDictionary.ContainsKey(k[0]) 
            && !JapaneseConstants.SecondDakutenDictionary.ContainsKey(k[0])).ToArray();
            _poolWithDakuten = kanaPool.Where(k => k.Length == 1).ToArray();
            MaxKana = maxKana;
        }

        /// <summary>
        /// Falls back to the full pool whenever triple kana are requested or the chosen view is
        /// empty; a pool of only digrams with both flags false returns the full pool.
        /// </summary>
        public string[] GetPool(bool includeDakuten, bool includeTripleKana)
        {
            if (!includeDakuten && !includeTripleKana && !_basicKanaPool.IsNullOrEmpty())
            {
                return _basicKanaPool;
            }

            if (!includeTripleKana && includeDakuten && !_poolWithDakuten.IsNullOrEmpty())
            {
                return _poolWithDakuten;
            }

            return _property.Value;
        }
    }
}
