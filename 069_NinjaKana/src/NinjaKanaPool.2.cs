/*
 * Holds the current kana strings in a reactive property and serves filtered subsets of them. Set
 * stores the full array and builds two single-character subsets: one drops characters keyed in
 * either dakuten dictionary, the other keeps all single characters. GetPool picks a subset from
 * its flags and falls back to the full array when that subset is empty or not yet built.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using Tools;
using Japanese;

namespace NinjaKana {
	[CreateAssetMenu(menuName = "Scriptables/Ninja Kana/Kana Pool")]
	public class NinjaKanaPool : ScriptableObject {
		private readonly ReactiveProperty<string[]>
			_property = new ReactiveProperty<string[]>(null);
		public IReactiveProperty<string[]> Property {
			get {
				return _property;
			}
		}
		private string[] Value {
			get {
				return _property.Value;
			}
		}
		public int Length {
			get {
				// A null array counts as empty, so Length is 0 before Set is first called.
				if (!Value.IsNullOrEmpty()) {
					return Value.Length;
				} else {
					return 0;
				}
			}
		}
		public int MaxKana {
			get; private set;
		}
		private string[] _basicKanaPool;
		private string[] _poolWithDakuten;
		public void Set(string[] kanaPool, int maxKana) {
			_property.Value = kanaPool;
			_basicKanaPool = kanaPool
				.Where(k => k.Length == 1 && !JapaneseConstants.FirstDakutenDictionary.ContainsKey(k[0]) 
					&& !JapaneseConstants.SecondDakutenDictionary.ContainsKey(k[0])).ToArray();
			_poolWithDakuten = kanaPool
				.Where(k => k.Length == 1).ToArray();
			MaxKana = maxKana;
		}
		public string[] GetPool(bool includeDakuten, bool includeTripleKana) {
			// With includeDakuten true and includeTripleKana false, the dakuten-inclusive single
			// characters are returned; any request with includeTripleKana true gets the full
			// array, multi-character entries included.
			if (!includeDakuten && !includeTripleKana && !_basicKanaPool.IsNullOrEmpty()) {
				return _basicKanaPool;
			} else if (!includeTripleKana && includeDakuten && !_poolWithDakuten.IsNullOrEmpty()) {
				return _poolWithDakuten;
			} else {
				return _property.Value;
			}
		}
	}
}
