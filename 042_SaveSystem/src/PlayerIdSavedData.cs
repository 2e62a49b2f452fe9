/*
 * Keeps a player id string in a save slot. The serializable class carries the id as field I, and
 * Load copies it into this object. After loading, a null or empty id is replaced by a newly
 * generated one, and Save is called right away.
 */
using System;
using Tools;
using UnityEngine;

namespace SaveSystem
{
    /// <summary>
    /// An id of the player, made on the first load of a slot and kept in it afterwards.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Player Id")]
    public class PlayerIdSavedData : JsonBasedSaveData<SerializablePlayerIdSavedData>
    {
        private string _id;

        public string Id => _id;

        public override void Load(SerializablePlayerIdSavedData data)
        {
            // A null data object leaves the id null, and the after-load step then fills it.
            _id = data?.I;
        }

        protected override SerializablePlayerIdSavedData ToSerializableData()
        {
            return new SerializablePlayerIdSavedData
            {
                I = _id
            };
        }

        protected override void ClearContent()
        {
            _id = "";
        }

        protected override void JustAfterLoadProcess(bool hadNoData)
        {
            if (string.IsNullOrEmpty(_id))
            {
                _id = Utils.GenerateUniqueId();
                Save();
            }
        }
    }

    [Serializable]
    public class SerializablePlayerIdSavedData
    {
        public string I; // Id
    }
}
