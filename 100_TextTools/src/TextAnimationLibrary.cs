/*
 * Asset mapping animation keys to the TextAnimationData entries in its held array. The lookup
 * dictionary is built lazily by Get when empty, and rebuilt whenever OnValidate runs.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Animation/Library")]
    public class TextAnimationLibrary : StaticDataHolder<TextAnimationData[]>
    {
        private readonly Dictionary<string, TextAnimationData> _dict = new();
        
        public TextAnimationData Get(string key)
        {
            // If the array itself is empty, the dictionary stays empty and is rebuilt on every
            // call.
            if (_dict.Count == 0)
            {
                RefreshDict();
            }

            if (_dict.TryGetValue(key, out var data))
            {
                return data;
            }

            // An unknown key yields null, which callers treat as no animation.
            return default;
        }

        private void OnValidate()
        {
            RefreshDict();
        }

        private void RefreshDict()
        {
            _dict.Clear();
            foreach (var data in Value)
            {
                // With duplicate keys, the later array entry overwrites the earlier one.
                _dict[data.Key] = data;
            }
        }
    }
}
