/*
 * A ScriptableObject save container holding player-data strings per key, plus a flag for whether
 * each value still needs sending. StoreDataToSend records a changed value as dirty. HasDataToSend
 * and GetDataToSend read pending values. MarkNotDirty clears the flag once the value has been
 * sent. The base class persists the data through ToSerializableData and restores it through Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Tools;
using UnityEngine;

namespace PlayFabHelper {
    // Save System Player Data container
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/PlayerData")]
    public class PlayFabPlayerDataSaveDataHolder : JsonBasedSaveData<SerializablePlayerData> {
        /// <summary>
        /// IsDirty means the value has not been sent yet. LastSentDate is set to UtcNow when
        /// StoreDataToSend stores a new value.
        /// </summary>
        private record PlayerDataElement(bool IsDirty, string Value, DateTime LastSentDate);

        // Player Data content
        private readonly Dictionary<string, PlayerDataElement>
            _dict = new Dictionary<string, PlayerDataElement>();

        public bool HasDataToSend(string key) {
            return _dict.TryGetValue(key, out var element) && element.IsDirty;
        }

        public string GetDataToSend(string key) {
            return HasDataToSend(key) ? _dict[key].Value : null;
        }

        /// <summary>
        /// An unchanged value keeps the existing element with its flag and date. For example,
        /// storing "a" twice keeps the first timestamp, and if the first "a" was already marked
        /// sent it stays clean.
        /// </summary>
        public void StoreDataToSend(string key, string value) {
            // no need to store new PlayerDataElement when content hasn't changed
            if (_dict.TryGetValue(key, out var element) && element.Value == value) {
                return;
            }

            _dict[key] = new PlayerDataElement(true, value, DateTime.UtcNow);
        }

        public void MarkNotDirty(string key) {
            if (!_dict.ContainsKey(key)) {
                return;
            }

            // Records are immutable, so 'with' builds a copy with only the flag changed and
            // replaces the entry.
            _dict[key] = _dict[key] with { IsDirty = false };
        }

        /// <summary>
        /// Entries are merged into the current dictionary without clearing it first, overwriting
        /// matching keys. Null or empty data leaves the content as it is.
        /// </summary>
        public override void Load(SerializablePlayerData data) {
            if (data is null || data.Data.IsNullOrEmpty()) {
                return;
            }

            foreach (var dataElement in data.Data) {
                _dict[dataElement.K] = new PlayerDataElement(
                    dataElement.D,
                    dataElement.V,
                    DateTimeUtils.CreateFromSeconds(dataElement.S)
                );
            }
        }

        /// <summary>
        /// The timestamp is saved as seconds with ToSeconds and restored in Load with
        /// DateTimeUtils.CreateFromSeconds.
        /// </summary>
        protected override SerializablePlayerData ToSerializableData() {
            return new SerializablePlayerData() {
                Data = _dict
                    .Select(entry => new SerializablePlayerDataElement() {
                        K = entry.Key,
                        D = entry.Value.IsDirty,
                        V = entry.Value.Value,
                        S = entry.Value.LastSentDate.ToSeconds()
                    })
                    .ToArray()
            };
        }

        protected override void ClearContent() {
            _dict.Clear();
        }
    }
}
