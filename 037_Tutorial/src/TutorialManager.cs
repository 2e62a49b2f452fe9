/*
 * Singleton loaded from an asset that runs one tutorial at a time and publishes it as reactive
 * state. StartTutorial sets the tutorial and its first step, and GoToNextStep advances the index,
 * possibly after a per-step delay. After the last step, FinishTutorial raises the finished event,
 * records completion and clears both properties. Every start, advance and finish disposes the
 * pending delay, so a stale timer cannot publish a step.
 */
using System;
using UnityEngine;
using UniRx;
using Tools;

namespace Tutorial
{
    [AssetPath("Singletons/TutorialManager")]
    public class TutorialManager : SingletonFromAsset<TutorialManager>
    {
        // -------- Serialized Fields ------

        [SerializeField]
        private TutorialsSavedDataHolder _tutorialSavedData = null;
        
        // ------- Fields -------

        private readonly ReactiveProperty<TutorialData> _currentTutorial = new ReactiveProperty<TutorialData>();

        private readonly ReactiveProperty<TutorialStep> _currentTutorialStep = new ReactiveProperty<TutorialStep>();

        private readonly Subject<TutorialData> _onTutorialFinished = new Subject<TutorialData>();

        private int _stepIndex = 0;

        private IDisposable _stepDelay;

        // ------- Events -------

        public IReadOnlyReactiveProperty<TutorialData> CurrentTutorial => _currentTutorial;
        
        public IReadOnlyReactiveProperty<TutorialStep> CurrentTutorialStep => _currentTutorialStep;

        public IObservable<TutorialData> OnTutorialFinished => _onTutorialFinished;

        // ------- Properties -------

        public bool IsTutorialRunning => _currentTutorialStep.Value != null;

        // ------- Public Methods -------

        public void StartTutorial(TutorialData tutorialData)
        {
            _stepDelay?.Dispose();
            _currentTutorial.Value = tutorialData;
            _stepIndex = 0;
            // A tutorial with no steps throws here, after subscribers have already seen it as
            // current.
            _currentTutorialStep.Value = tutorialData.GetStep(0);
            TutorialStatusData.Instance.SetIsTutorialRunning(true);
        }

        private void OnDestroy()
        {
            TutorialStatusData.Instance.SetIsTutorialRunning(false);
        }

        public void GoToNextStep()
        {
            _stepDelay?.Dispose();
            _stepIndex++;
            var tuto = _currentTutorial.Value;
            // Example: with 3 steps, the calls that raise the index to 1 and 2 publish steps; the
            // call that raises it to 3 finishes the tutorial instead.
            if (_stepIndex < tuto.NSteps)
            {
                var step = tuto.GetStep(_stepIndex);
                if (step.StartDelaySec > 0)
                {
                    // Publishing null during the delay makes IsTutorialRunning false until the
                    // timer publishes the step.
                    _currentTutorialStep.Value = null;
                    // The lambda reads _stepIndex when the timer fires; another advance, start or
                    // finish during the delay cancels this timer.
                    _stepDelay = Observable.Timer(TimeSpan.FromSeconds(step.StartDelaySec))
                       .Subscribe((_) => _currentTutorialStep.Value = tuto.GetStep(_stepIndex))
                       .AddTo(this.gameObject);
                }
                else
                {
                    _currentTutorialStep.Value = tuto.GetStep(_stepIndex);

                }
            }
            else
            {
                FinishTutorial(_currentTutorial.Value);
            }
        }

        public void FinishTutorial(TutorialData tutorial)
        {
            _stepDelay?.Dispose();
            // The event fires before completion is saved and before the properties are cleared, so
            // listeners still see the tutorial as current.
            _onTutorialFinished.OnNext(tutorial);
            _tutorialSavedData.FinishTutorial(tutorial);
            _currentTutorial.Value = null;
            _currentTutorialStep.Value = null;
            TutorialStatusData.Instance.SetIsTutorialRunning(false);
           
        }
    }
}
