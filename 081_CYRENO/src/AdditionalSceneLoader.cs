using System;
using System.Linq;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SceneTools
{
    /// <summary>
    /// Opens one scene on top of the current one (a scene lesson, a minigame, the introduction replayed) and
    /// closes it again. The root objects the scene brings are remembered, so unloading removes them and nothing
    /// else. Both calls act when subscribed and emit once, when done.
    /// </summary>
    public class AdditionalSceneLoader : MonoSingleton<AdditionalSceneLoader>
    {
        private GameObject[] _sceneObjects;
        private GameObject[] _hiddenObjects;

        /// <summary>
        /// Loads the scene additively, closing the additional scene already open first. With a transition the
        /// screen wipe covers the load; with hideCurrentScene the current scene's objects are deactivated until
        /// the additional scene is unloaded.
        /// </summary>
        public IObservable<Unit> LoadAdditionalScene(string scenePath, bool withTransition = true, bool hideCurrentScene = true)
        {
            return Observable.Defer(() => CoverScreen(withTransition)
                .Do(_ => Load(scenePath, hideCurrentScene))
                .Do(_ => UncoverScreen(withTransition)));
        }

        /// <summary>
        /// Removes the additional scene's objects and, unless keepCurrentSceneHidden, shows the objects its load
        /// had hidden again.
        /// </summary>
        public IObservable<Unit> UnloadCurrentAdditionalScene(bool withTransition = true, bool keepCurrentSceneHidden = false)
        {
            return Observable.Defer(() => CoverScreen(withTransition)
                .Do(_ => Unload(keepCurrentSceneHidden))
                .Do(_ => UncoverScreen(withTransition)));
        }

        private void Load(string scenePath, bool hideCurrentScene)
        {
            Unload(false);

            var currentObjects = SceneManager.GetActiveScene().GetRootGameObjects();
            if (hideCurrentScene)
            {
                _hiddenObjects = currentObjects.Where(go => go.activeSelf).ToArray();
                foreach (var go in _hiddenObjects)
                {
                    go.SetActive(false);
                }
            }

            SceneManager.LoadScene(scenePath, LoadSceneMode.Additive);
            _sceneObjects = SceneManager.GetActiveScene().GetRootGameObjects().Except(currentObjects).ToArray();
        }

        private void Unload(bool keepCurrentSceneHidden)
        {
            if (_sceneObjects != null)
            {
                foreach (var go in _sceneObjects.Where(go => go != null))
                {
                    Destroy(go);
                }
                _sceneObjects = null;
            }

            if (keepCurrentSceneHidden || _hiddenObjects == null)
            {
                return;
            }
            foreach (var go in _hiddenObjects.Where(go => go != null))
            {
                go.SetActive(true);
            }
            _hiddenObjects = null;
        }

        /// <summary>
        /// Emits once the screen is covered: after the wipe with a transition (when the wipe asset exists),
        /// else at the next frame.
        /// </summary>
        private IObservable<Unit> CoverScreen(bool withTransition)
        {
            var transition = withTransition ? SingletonFromAsset<ScreenTransitionAnimator>.Instance : null;
            if (transition == null)
            {
                return Observable.TimerFrame(1).AsUnitObservable();
            }
            transition.FadeOut();
            return Observable.Timer(TimeSpan.FromSeconds(transition.Duration)).AsUnitObservable();
        }

        private void UncoverScreen(bool withTransition)
        {
            if (withTransition)
            {
                SingletonFromAsset<ScreenTransitionAnimator>.Instance?.FadeIn();
            }
        }
    }
}
