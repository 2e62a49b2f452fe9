/*
 * Persists the tags of seen cut scenes as JSON-based save data and notifies listeners when a tag
 * is newly recorded. MarkAsSeen records a tag and saves. Load and ToSerializableData convert
 * between the in-memory list and a string array.
 */
using System;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace SceneTools.CutScene
{
    [CreateAssetMenu(menuName = "Scriptables/Scene/Cut Scenes Save")]
    public class CutSceneSavedDataHolder : JsonBasedSaveData<SerializableCutSceneData>
    {
        private readonly System.Collections.Generic.List<string> _cutSceneTags = new System.Collections.Generic.List<string>();
        private readonly Subject<string> _onCutSceneSeen = new Subject<string>();

        public System.Collections.Generic.List<string> CutSceneTags => _cutSceneTags;
        public IObservable<string> OnCutSceneSeen => _onCutSceneSeen;

        public bool HasBeenSeen(CutSceneData cutScene)
        {
            // Matching goes by tag, so any asset with the same tag counts as seen.
            return _cutSceneTags.Any(tag => cutScene.Tag == tag);
        }
        
        public void MarkAsSeen(CutSceneData cutScene)
        {
            if (cutScene == null)
            {
                return;
            }

            // A tag already in the list is ignored, so the event fires and Save runs only the
            // first time it is marked.
            if (_cutSceneTags.Contains(cutScene.Tag))
            {
                return;
            }
            
            // Listeners are notified before the tag is added, so HasBeenSeen still returns false
            // for it during their callbacks.
            _onCutSceneSeen.OnNext(cutScene.Tag);
            _cutSceneTags.Add(cutScene.Tag);
            Save();
        }
        
        public override void Load(SerializableCutSceneData data)
        {
            // Loaded tags are appended to the current list, and a null array leaves the list
            // unchanged.
            if (data.S != null)
            {
                foreach (var tags in data.S)
                {
                    _cutSceneTags.Add(tags);
                }
            }
        }

        protected override SerializableCutSceneData ToSerializableData()
        {
            return new SerializableCutSceneData
            {
                S = _cutSceneTags.ToArray()
            };
        }

        protected override void ClearContent()
        {
            _cutSceneTags.Clear();
        }
    }

    [Serializable]
    public class SerializableCutSceneData
    {
        public string[] S;
    }
}
