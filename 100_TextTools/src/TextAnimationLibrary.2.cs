/*
 * Asset that looks up TextAnimationData by key, using a dictionary built from the held array.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace TextTools {
    [CreateAssetMenu(menuName = "Scriptables/Text Animation/Library")]
    public class TextAnimationLibrary: StaticDataHolder<TextAnimationData[]> {
        private readonly Dictionary<string, TextAnimationData> _dict = new Dictionary<string, TextAnimationData>();
        public TextAnimationData Get(string key) {
            // An empty dictionary triggers a rebuild, so a library with an empty array is
            // rescanned on every call.
            if (_dict.Count == 0)
                RefreshDict();
            if (_dict.TryGetValue(key, out var textAnimationData))
                return textAnimationData;

            return null;
        }

        private void OnValidate() {
            RefreshDict();
        }
        
        private void RefreshDict() {
            _dict.Clear();
            foreach (var animData in Value) {
                // Assigning by index lets a later duplicate key replace an earlier one instead of
                // throwing.
                _dict[animData.Key] = animData;
            }
        }
    }
}
