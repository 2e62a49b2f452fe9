/*
 * Scriptable asset for one cut scene. It holds the text and music to present, and the next scene
 * and spawn point value to go to afterwards. Whether to skip it is asked of the shared saved-data
 * holder.
 */
using Tools;
using UnityEngine;

namespace SceneTools.CutScene
{
    [CreateAssetMenu(menuName = "Scriptables/Scene/Cut Scenes")]
    public class CutSceneData : SceneReferenceHolder, ITransitionScene
    {
        [SerializeField] private AssetReferenceAudio _musicRef;
        [SerializeField] private GameText _text;
        [SerializeField] private bool _displayOnlyOnce = true;
        [SerializeField] private CutSceneSavedDataHolder _savedData;
        
        [Header("Next Scene")]
        [SerializeField] private SceneReferenceHolder _nextSceneToLoad;
        [SerializeField] private SpawnPoint _targetSpawnPoint;


        public string Text => _text;

        public AssetReferenceAudio MusicRef => _musicRef;
        
        /// <summary>
        /// True only when the scene is set to show once and the holder has already recorded its
        /// tag.
        /// </summary>
        public bool SkipAndGoDirectlyToNextScene => _displayOnlyOnce && _savedData.HasBeenSeen(this);
        public IScene NextScene => _nextSceneToLoad;
        public int SpawnPointValue => _targetSpawnPoint.SpawnPointValue;
    }
}
