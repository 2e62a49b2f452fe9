using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UnityEngine;

namespace Changelog
{
    /// <summary>
    /// The patch notes the player has seen, saved by their version key.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Changelog/Changelog Saved Data")]
    public class ChangelogSavedDataHolder : JsonBasedSaveData<SerializableChangelogSavedData>
    {
        [SerializeField] private ChangelogDataArrayHolder _changelogs;

        private readonly HashSet<string> _seenKeys = new HashSet<string>();

        /// <summary>
        /// Marks every note of the list seen, hidden ones included, then saves.
        /// </summary>
        public void MarkAllSeen()
        {
            _seenKeys.UnionWith(_changelogs.Value.Select(c => c.Key));
            Save();
        }

        public override void Load(SerializableChangelogSavedData data)
        {
            _seenKeys.UnionWith(data?.S ?? Array.Empty<string>());
        }

        protected override SerializableChangelogSavedData ToSerializableData()
        {
            return new SerializableChangelogSavedData
            {
                S = _seenKeys.OrderBy(k => k).ToArray()
            };
        }

        protected override void ClearContent()
        {
            _seenKeys.Clear();
        }
    }

    [Serializable]
    public class SerializableChangelogSavedData
    {
        public string[] S; // seen version keys
    }
}
