/*
 * Keeps the player's current scene tag in a reactive property that listeners can observe, and
 * turns it to and from its JSON save form. UpdateSceneTag changes the tag and saves at once only
 * when asked. Load takes the tag from saved data, a missing save giving a null tag, and clearing
 * sets it back to null.
 */
using System;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace SceneTools
{
    /// <summary>
    /// The tag of the scene the player is in, saved so that the game continues there.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Scene Tag")]
    public class SceneTagSaveData : JsonBasedSaveData<SerializableSceneTagSaveData>
    {
        private readonly ReactiveProperty<string> _sceneTag = new ReactiveProperty<string>();

        public string SceneTag => _sceneTag.Value;

        public IReadOnlyReactiveProperty<string> SceneTagProperty => _sceneTag;

        public void UpdateSceneTag(string tag, bool save = false)
        {
            _sceneTag.Value = tag;
            if (save)
            {
                Save();
            }
        }

        public override void Load(SerializableSceneTagSaveData data)
        {
            _sceneTag.Value = data?.Scene;
        }

        protected override SerializableSceneTagSaveData ToSerializableData()
        {
            return new SerializableSceneTagSaveData
            {
                Scene = _sceneTag.Value
            };
        }

        protected override void ClearContent()
        {
            _sceneTag.Value = null;
        }
    }

    [Serializable]
    public class SerializableSceneTagSaveData
    {
        /// <summary>
        /// The scene tag as stored; null when no tag was set.
        /// </summary>
        public string Scene;
    }
}
