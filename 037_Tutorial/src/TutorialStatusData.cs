/*
 * Lazily created singleton recording whether the tutorial is running; only this assembly can
 * change it, while others observe it read-only.
 */
using UniRx;

namespace Tutorial
{
    public class TutorialStatusData
    {
        public static TutorialStatusData Instance => _instance ?? (_instance = new TutorialStatusData());
        static TutorialStatusData _instance;

        public IReadOnlyReactiveProperty<bool> IsTutorialRunning => _isTutorialRunning;
        /// <summary>
        /// Starts false, and each new subscriber immediately receives the current value.
        /// </summary>
        readonly ReactiveProperty<bool> _isTutorialRunning = new ReactiveProperty<bool>();
        internal void SetIsTutorialRunning(bool isRunning) => _isTutorialRunning.Value = isRunning;
    }
}
