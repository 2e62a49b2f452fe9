/*
 * Supplies the text assets the profanity filter splits into banned words, one per line; the filter
 * loads them only once.
 */
using UnityEngine;

namespace Profanity
{
    [CreateAssetMenu(menuName = "Scriptables/Profanity Filter/Settings")]
    public class ProfanityFilterSources : ScriptableObject
    {
        [SerializeField]
        private TextAsset[] _sources;

        /// <summary>
        /// Returns the serialized array itself, not a copy.
        /// </summary>
        public TextAsset[] GetSources()
        {
            return _sources;
        }
    }
}
