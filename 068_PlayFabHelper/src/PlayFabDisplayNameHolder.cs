/*
 * Saves the player's PlayFab display name along with two pieces of state. A dirty flag records
 * that the name has not yet been pushed to the server. The last refresh day, stored as a day
 * count, lets the name be re-sent after a delay. Setters save immediately unless told otherwise.
 */
using System;
using SaveSystem;
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "Scriptables/PlayFab/Save/Display Name")]
    public class PlayFabDisplayNameSaveDataHolder : JsonBasedSaveData<SerializablePlayFabDisplayNameData>
    {
        public string DisplayName { get; private set; }
        public bool IsDirty { get; private set; }

        public int LastRefreshDay { get; private set; }

        public void SetDisplayName(string displayName)
        {
            DisplayName = displayName;
            // A new name is always marked dirty and saved, even if it equals the current one.
            MarkAsDirty(true);
        }

        public void SetRefreshTime()
        {
            var today = DateTime.UtcNow.ToDays();
            LastRefreshDay = today;
            Save();
        }

        public bool CanBeRefreshed(int delayInDays)
        {
            var today = DateTime.UtcNow.ToDays();
            // Strictly greater: with LastRefreshDay 100 and a delay of 30, day 130 gives 30 and
            // returns false; day 131 returns true.
            return today - LastRefreshDay > delayInDays;
        }

        public void MarkAsDirty(bool dirty, bool save = true)
        {
            IsDirty = dirty;
            if (save)
            {
                Save();
            }
        }

        public override void Load(SerializablePlayFabDisplayNameData data)
        {
            DisplayName = data.N;
            IsDirty = data.D;
            LastRefreshDay = data.R;
        }

        protected override SerializablePlayFabDisplayNameData ToSerializableData()
        {
            return new SerializablePlayFabDisplayNameData() { N = DisplayName, D = IsDirty, R = LastRefreshDay };
        }

        protected override void ClearContent()
        {
            // LastRefreshDay is left as it was.
            DisplayName = "";
            IsDirty = false;
        }
    }

    [Serializable]
    public class SerializablePlayFabDisplayNameData
    {
        public string N; //DisplayName
        public bool D; //Dirty
        public int R; //Refresh day
    }
}
