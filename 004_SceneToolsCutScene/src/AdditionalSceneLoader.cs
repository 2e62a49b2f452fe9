using System;
using System.Collections;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SceneTools
{
    /// <summary>
    /// Opens one scene over the current one (a minigame, a scene lesson) and closes it again, leaving the
    /// scene below as it was. Each call's work starts when it is subscribed to; the observable gives one
    /// value and completes when the work is done.
    /// </summary>
    public class AdditionalSceneLoader : MonoSingleton<AdditionalSceneLoader>
    {
        private string _currentScenePath;

        /// <summary>
        /// Loads the scene additively; the fading curtains cover the screen while it loads, and the loading
        /// screen shows until it is loaded.
        /// </summary>
        public IObservable<Unit> LoadAdditionalScene(string path, bool displayFadingCurtains = true, bool displayLoadingScreen = false)
            => Observable.FromCoroutine<Unit>((observer, _) => Run(observer, () =>
            {
                _currentScenePath = path;
                return SceneManager.LoadSceneAsync(path, LoadSceneMode.Additive);
            }, displayFadingCurtains, displayLoadingScreen));

        /// <summary>
        /// Unloads the scene the last LoadAdditionalScene opened.
        /// </summary>
        public IObservable<Unit> UnloadCurrentAdditionalScene(bool displayFadingCurtains = false, bool displayLoadingScreen = false)
            => Observable.FromCoroutine<Unit>((observer, _) => Run(observer, () =>
            {
                string path = _currentScenePath;
                _currentScenePath = null;
                return SceneManager.UnloadSceneAsync(path);
            }, displayFadingCurtains, displayLoadingScreen));

        private static IEnumerator Run(IObserver<Unit> observer, Func<AsyncOperation> work, bool displayFadingCurtains, bool displayLoadingScreen)
        {
            if (displayFadingCurtains)
            {
                ScreenFader.Instance.FadeOut();
                yield return new WaitForSeconds(ScreenFader.Instance.FadeOutDuration);
            }

            if (displayLoadingScreen)
            {
                LoadingScreen.Instance.StartLoading();
            }

            yield return work();

            if (displayLoadingScreen)
            {
                LoadingScreen.Instance.StopLoading();
            }

            if (displayFadingCurtains)
            {
                ScreenFader.Instance.FadeIn();
                yield return new WaitForSeconds(ScreenFader.Instance.FadeInDuration);
            }

            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }
    }
}
