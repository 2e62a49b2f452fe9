/*
 * Shows a "new" indicator when the parent container's minigame is unlocked but not yet played.
 * While shown, it hides on the first replaced score entry for that minigame with a positive value.
 * The container is watched only while enabled, and each refresh drops the previous score watch
 * before starting another.
 */
using Ralvizo.Minigames.Data;
using Ralvizo.UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class NewMinigameElementIndicatorDisplayer : WidgetWithContent
    {
        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData;

        private readonly SerialDisposable _enableDisposable = new SerialDisposable();
        private MinigameDataContainer _data;
        private CompositeDisposable _minigameStatusDisposable;

        private void Awake()
        {
            _data = GetComponentInParent<MinigameDataContainer>();
            _enableDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _enableDisposable.Disposable = _data.Property.Subscribe(RefreshView);
        }

        private void OnDisable()
        {
            _enableDisposable.Disposable?.Dispose();
        }

        private void RefreshView(MinigameData minigame)
        {
            // Disposing first stops a watch for an earlier minigame from hiding the indicator
            // after the container switched.
            _minigameStatusDisposable?.Dispose();
            var shouldBeShown = ShouldBeShown(minigame);
            Show(shouldBeShown);

            if (!shouldBeShown)
            {
                return;
            }

            _minigameStatusDisposable = new CompositeDisposable();
            // Also bound to the GameObject, so the last watch is released on destruction even if
            // no refresh follows.
            _minigameStatusDisposable.AddTo(gameObject);

            _minigameSavedData.ScoresReactiveDict.ObserveReplace()
                .Where(m => m.Key == minigame.Key && m.NewValue > 0).Take(1).Subscribe(_ => Show(false))
                .AddTo(_minigameStatusDisposable);
        }

        private bool ShouldBeShown(MinigameData minigame)
        {
            return minigame != null &&
                   _minigameSavedData.IsGameUnlocked(minigame.Key) &&
                   !_minigameSavedData.HasPlayedGame(minigame.Key);
        }
    }
}
