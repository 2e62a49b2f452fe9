/*
 * Runs an introduction through the steps of an IntroductionData asset. It keeps the current index
 * and announces step changes, the start and the end through observables. A run is a replay when
 * the dictionary feature is already unlocked, and then steps marked SkipInReplay are passed over.
 * StartIntroduction must be called first, since it sets the step count and replay flag that
 * navigation reads.
 */
using FeatureUnlock;
using System;
using UniRx;
using UnityEngine;

public class IntroductionDataContainer : MonoBehaviour
{
    [SerializeField] private IntroductionData _introductionData;
    [SerializeField] private FeatureData _dictionaryFeature;
    [SerializeField] private FeaturesSavedDataHolder _featureSavedData;

    private readonly Subject<IntroductionData.Step> _onStepChanged = new Subject<IntroductionData.Step>();
    private readonly Subject<bool> _onIntroductionStarted = new Subject<bool>();
    private readonly Subject<bool> _onIntroductionFinished = new Subject<bool>();

    private int _totalSteps;
    private bool _isReplay;

    public IObservable<IntroductionData.Step> OnStepChanged => _onStepChanged;
    public IObservable<bool> OnIntroductionStarted => _onIntroductionStarted;
    public IObservable<bool> OnIntroductionFinished => _onIntroductionFinished;
    public int CurrentStepIndex { get; private set; }
    public bool IsReplay => _isReplay;

    public void StartIntroduction()
    {
        // The first step is emitted before OnIntroductionStarted, so step listeners are already up
        // to date when start listeners run.
        _isReplay = GetIsReplay();
        _totalSteps = _introductionData.TotalSteps;

        ChangeStep(_introductionData.GetFirstStepIndex(_isReplay));

        _onIntroductionStarted.OnNext(_isReplay);
    }

    private IntroductionData.Step GetStep(int stepIndex)
    {
        // Past the end there is no step. ChangeStep then keeps the current index and emits
        // nothing.
        if (stepIndex >= _totalSteps)
        {
            return null;
        }

        return _introductionData.GetStep(stepIndex);
    }

    private IntroductionData.Step ChangeStep(int stepIndex)
    {
        IntroductionData.Step step = GetStep(stepIndex);

        if (step != null)
        {
            CurrentStepIndex = stepIndex;

            _onStepChanged.OnNext(step);
        }

        return step;
    }

    public void GoToNextStep()
    {
        // The last-step check comes first, so on a replay the skipping recursion below stops at
        // the last step that is not skipped.
        if (_introductionData.IsLastStep(CurrentStepIndex, _isReplay))
        {
            FinishIntroduction();

            return;
        }

        IntroductionData.Step nextStep = ChangeStep(CurrentStepIndex + 1);

        // Each skipped step is still emitted before moving on. For example, on a replay from step
        // 2 with steps 3 and 4 skipped, OnStepChanged fires for 3, then 4, then 5.
        if (_isReplay && nextStep.SkipInReplay)
        {
            GoToNextStep();
        }
    }

    public void ReturnToPreviousStep()
    {
        if (_introductionData.IsFirstStep(CurrentStepIndex, _isReplay))
        {
            return;
        }

        IntroductionData.Step previousStep = ChangeStep(CurrentStepIndex - 1);

        if (_isReplay && previousStep.SkipInReplay)
        {
            ReturnToPreviousStep();
        }
    }

    private void FinishIntroduction()
    {
        // Sends true on a first play and false on a replay.
        _onIntroductionFinished.OnNext(!_isReplay);
    }

    private bool GetIsReplay()
    {
        return _featureSavedData.IsFeatureUnlocked(_dictionaryFeature);
    }
}
