using System;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SceneTools
{
    /// <summary>
    /// Loads the game's scenes by path: records the scene's tag, passes over a transition scene that asks
    /// to be skipped, and activates a scene preloaded in the background.
    /// </summary>
    public class SceneLoader : MonoSingleton<SceneLoader>
    {
        [SerializeField] private GameSceneList _sceneList;
        [SerializeField] private SceneTagSaveData _sceneTagSaveData;

        private readonly Subject<string> _onSceneLoaded = new Subject<string>();
        private AsyncOperation _preloading;
        private string _preloadedScenePath;

        /// <summary>
        /// The path of each scene loaded, raised once its objects have started.
        /// </summary>
        public IObservable<string> OnSceneLoaded => _onSceneLoaded;

        /// <summary>
        /// A scene opened over the current one (AdditionalSceneLoader) is announced too, the frame after.
        /// </summary>
        private void Awake() => SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (mode == LoadSceneMode.Additive && this != null)
                Observable.TimerFrame(1).Subscribe(_ => _onSceneLoaded.OnNext(scene.path)).AddTo(gameObject);
        };

        /// <summary>
        /// Loads the scene in the background without showing it; LoadScene of the same path shows it.
        /// </summary>
        public void PreloadScene(string path)
        {
            _preloadedScenePath = path;
            _preloading = SceneManager.LoadSceneAsync(path);
            _preloading.allowSceneActivation = false;
        }

        public void LoadScene(string path)
        {
            string tag = _sceneList.GetTag(path);
            if (_sceneList.GetScene(tag) is ITransitionScene transition && transition.SkipAndGoDirectlyToNextScene)
            {
                LoadScene(transition.NextScene.ScenePath);
                return;
            }

            _sceneTagSaveData.UpdateSceneTag(tag, true);
            if (path == _preloadedScenePath)
            {
                _preloadedScenePath = null;
                _preloading.allowSceneActivation = true;
            }
            else
            {
                SceneManager.LoadSceneAsync(path);
            }

            Observable.TimerFrame(1).Subscribe(_ => _onSceneLoaded.OnNext(path)).AddTo(gameObject);
        }
    }
}
