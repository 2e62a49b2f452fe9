/*
 * Keeps the player's display name, a dirty flag meaning the name still has to reach the cloud, and
 * the day of the last successful refresh, persisted as JSON by the JsonBasedSaveData base. Setters
 * save immediately unless told otherwise.
 */
using System;
using SaveSystem;
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    /// <summary>
    /// Holds data used to refresh the player name on the cloud
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Display Name")]
    public class PlayFabDisplayNameSaveDataHolder : JsonBasedSaveData<SerializablePlayFabDisplayNameData>
    {
        public string DisplayName { get; private set; }
        public bool IsDirty { get; private set; }
        public int LastRefreshDay { get; private set; }

        public void SetDisplayName(string displayName)
        {
            DisplayName = displayName;
            // A new name is always marked dirty and saved, so an update that never reached the
            // cloud is sent again after the next load.
            MarkAsDirty(true, true);
        }

        public void SetRefreshTime()
        {
            var currentTime = DateTime.UtcNow.ToDays();
            LastRefreshDay = currentTime;

            Save();
        }

        public bool CanBeRefreshed(int delayInDays)
        {
            var currentTime = DateTime.UtcNow.ToDays();

            // Strictly greater: with delayInDays 30 and LastRefreshDay 100, day 130 returns false
            // and day 131 returns true.
            return currentTime - LastRefreshDay > delayInDays;
        }

        public void MarkAsDirty(bool dirty, bool save = true)
        {
            IsDirty = dirty;
            if (save)
            {
                Save();
            }
        }

        #region Save / Load

        public override void Load(SerializablePlayFabDisplayNameData data)
        {
            DisplayName = data.N;
            IsDirty = data.D;
            LastRefreshDay = data.R;
        }

        protected override SerializablePlayFabDisplayNameData ToSerializableData()
        {
            return new SerializablePlayFabDisplayNameData
            {
                N = DisplayName,
                D = IsDirty,
                R = LastRefreshDay
            };
        }

        #endregion

        protected override void ClearContent()
        {
            // LastRefreshDay is left as it was.
            DisplayName = "";
            IsDirty = false;
        }
    }
}
