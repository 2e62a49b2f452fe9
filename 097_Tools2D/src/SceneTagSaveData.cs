using System;
using SaveSystem;
using UnityEngine;

namespace SceneTools
{
    /// <summary>
    /// The tag of the scene the player is in, saved so that the game continues there.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Scene Tag")]
    public class SceneTagSaveData : JsonBasedSaveData<SerializableSceneTagSaveData>
    {
        private string _sceneTag;

        public string SceneTag => _sceneTag;

        public void UpdateSceneTag(string tag, bool save = false)
        {
            _sceneTag = tag;
            if (save)
            {
                Save();
            }
        }

        public override void Load(SerializableSceneTagSaveData data)
        {
            _sceneTag = data?.Scene;
        }

        protected override SerializableSceneTagSaveData ToSerializableData()
        {
            return new SerializableSceneTagSaveData
            {
                Scene = _sceneTag
            };
        }

        protected override void ClearContent()
        {
            _sceneTag = null;
        }
    }

    [Serializable]
    public class SerializableSceneTagSaveData
    {
        public string Scene;
    }
}
