/*
 * Runs the introduction step by step and publishes each step change, the start and the finish
 * through subjects. StartIntroduction must be called first: it sets replay mode from whether the
 * dictionary feature is unlocked, caches the step count and jumps to the first step. GoToNextStep
 * and ReturnToPreviousStep move the index by one, recursing past steps flagged to skip in a
 * replay. Reaching the last step finishes the introduction instead of moving.
 */
using System;
using FeatureUnlock;
using UniRx;
using UnityEngine;

public class IntroductionDataContainer : MonoBehaviour
{
    [SerializeField] private IntroductionData _introductionData;

    [SerializeField] private FeatureData _dictionaryFeature;
    [SerializeField] private FeaturesSavedDataHolder _featureSavedData;

    private readonly Subject<IntroductionData.Step> _onStepChanged = new Subject<IntroductionData.Step>();
    public IObservable<IntroductionData.Step> OnStepChanged => _onStepChanged;

    private readonly Subject<bool> _onIntroductionStarted = new Subject<bool>();
    public IObservable<bool> OnIntroductionStarted => _onIntroductionStarted;

    private readonly Subject<bool> _onIntroductionFinished = new Subject<bool>();
    public IObservable<bool> OnIntroductionFinished => _onIntroductionFinished;

    /// <summary>
    /// Cached in StartIntroduction; GetStep returns null at or beyond it, and ChangeStep then
    /// leaves the index unchanged.
    /// </summary>
    private int _totalSteps;

    public int CurrentStepIndex { get; private set; }
    public bool IsReplay => _isReplay;
    private bool _isReplay;

    public void StartIntroduction()
    {
        _isReplay = GetIsReplay();
        _totalSteps = _introductionData.TotalSteps;
        ChangeStep(_introductionData.GetFirstStepIndex(_isReplay));
        _onIntroductionStarted.OnNext(_isReplay);
    }

    private IntroductionData.Step GetStep(int stepIndex)
    {
        if (stepIndex >= _totalSteps)
        {
            return null;
        }

        return _introductionData.GetStep(stepIndex);
    }

    private IntroductionData.Step ChangeStep(int stepIndex)
    {
        var step = GetStep(stepIndex);
        if (step != null)
        {
            CurrentStepIndex = stepIndex;
            // Subscribers receive the step only after CurrentStepIndex has been updated.
            _onStepChanged.OnNext(step);
        }

        return step;
    }

    public void GoToNextStep()
    {
        if (_introductionData.IsLastStep(CurrentStepIndex, _isReplay))
        {
            FinishIntroduction();
            return;
        }

        // Example in a replay with skip flags [true, false, true, false]: the steps run from 1 to
        // 3, and from 1 this publishes step 2, then the recursion moves on to 3. Steps that are
        // skipped are still emitted briefly.
        var step = ChangeStep(CurrentStepIndex + 1);
        if (_isReplay && step.SkipInReplay)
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

        var step = ChangeStep(CurrentStepIndex - 1);
        if (_isReplay && step.SkipInReplay)
        {
            ReturnToPreviousStep();
        }
    }

    private void FinishIntroduction()
    {
        // Passes true on a first run and false in a replay.
        _onIntroductionFinished.OnNext(!_isReplay);
    }

    private bool GetIsReplay()
    {
        // Replay mode is on whenever the dictionary feature is already unlocked.
        return _featureSavedData.IsFeatureUnlocked(_dictionaryFeature);
    }
}
