/*
 * Finds the cut scene for the current scene by looking up the saved scene tag in a scene list. It
 * publishes the result through a reactive property, either at Start or each time the scene loader
 * reports a loaded scene.
 */
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace SceneTools.CutScene
{
    public class CutSceneDataContainer : MonoBehaviour
    {
        [SerializeField] private bool _waitForSceneToBeLoaded = true;
        [SerializeField] private SceneTagSaveData _saveData;
        [SerializeField] private GameSceneList _gameCutSceneList;

        private readonly ReactiveProperty<CutSceneData> _cutScene = new ReactiveProperty<CutSceneData>(null);

        public IReadOnlyReactiveProperty<CutSceneData> CutScene => _cutScene;

        private void Start()
        {
            if (_waitForSceneToBeLoaded)
            {
                // If no SceneLoader instance exists, nothing subscribes and the property stays
                // null.
                MonoSingleton<SceneLoader>.Instance?.OnSceneLoaded.Subscribe(_ => { InitData(); }).AddTo(gameObject);
            }
            else
            {
                InitData();
            }
        }

        private void InitData()
        {
            // A tag that maps to nothing or to a non-cut-scene sets the value back to null.
            if (_gameCutSceneList.GetScene(_saveData.SceneTag) is CutSceneData data)
            {
                _cutScene.Value = data;
            }
            else
            {
                _cutScene.Value = null;
            }
        }
    }
}
