/*
 * Shows its content for the parent container's minigame when that minigame is unlocked but not yet
 * played. The content is hidden once that minigame's saved score is replaced by a positive value.
 * The container is followed only while enabled. Each container change rebuilds the score watch, so
 * at most one watch is alive at a time.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class NewMinigameElementIndicatorDisplayer : WidgetWithContent
    {
        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData = default;        

        private readonly SerialDisposable _enableDisposable = new SerialDisposable();

        private MinigameDataContainer _data;
        private CompositeDisposable _minigameStatusDisposable;

        void Awake()
        {
            _data = GetComponentInParent<MinigameDataContainer>();
            _enableDisposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            _enableDisposable.Disposable = _data.Property.Subscribe(RefreshView);
        }

        void OnDisable()
        {
            _enableDisposable.Disposable?.Dispose();
        }

        void RefreshView(MinigameData minigame)
        {
            // Disposing the previous watch first stops a score change for an earlier minigame from
            // hiding the content for the current one.
            _minigameStatusDisposable?.Dispose();

            bool shouldBeShown = ShouldBeShown(minigame);
            Show(shouldBeShown);

            if (!shouldBeShown)
            {
                return;
            }
            _minigameStatusDisposable = new CompositeDisposable();
            _minigameSavedData.ScoresReactiveDict
                              .ObserveReplace()
                              .Where(m => m.Key == minigame.Key && m.NewValue > 0)
                              .Take(1)
                              .Subscribe(_ => Show(false))
                              .AddTo(_minigameStatusDisposable);
        }

        bool ShouldBeShown(MinigameData minigame)
        {
            return minigame != null && _minigameSavedData.IsGameUnlocked(minigame.Key) && ! _minigameSavedData.HasPlayedGame(minigame.Key);
        }
    }
}
