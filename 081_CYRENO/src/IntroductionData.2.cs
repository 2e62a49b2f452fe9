/*
 * Holds the ordered list of introduction steps and the scenes involved. It also works out which
 * steps bound a replay, leaving out steps flagged SkipInReplay at the start and at the end.
 */
using SceneTools;
using System.Collections.Generic;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Introduction")]
public class IntroductionData : ScriptableObject
{
    [System.Serializable]
    public class Step
    {
        public GameText Text;
        public IntroductionScreenType ScreenType;
        public bool SkipInReplay;
        public bool AutoNextStep = true;
        public bool CanGoBack = true;
        public AudioClip VoiceClip;
    }

    [SerializeField] private SceneReferenceHolder _introductionScene;

    [SerializeField] private SceneReferenceHolder _nextScene;
    [SerializeField] private int _spawnPointIndex;

    [SerializeField] private List<Step> _steps;

    public int TotalSteps => _steps.Count;

    public string IntroductionScenePath => _introductionScene.Path;

    public SceneReferenceHolder NextScene => _nextScene;
    public string NextScenePath => NextScene.Path;
    public int SpawnPoint => _spawnPointIndex;

    public Step GetStep(int index)
    {
        return _steps[index];
    }

    /// <summary>
    /// On a replay, counts the leading steps marked SkipInReplay. For example, flags [true, true,
    /// false, true] give 2, while a first play always gives 0.
    /// </summary>
    public int GetFirstStepIndex(bool isReplay)
    {
        int index = 0;

        if (isReplay)
        {
            foreach (Step step in _steps)
            {
                if (!step.SkipInReplay)
                {
                    break;
                }

                index++;
            }
        }

        return index;
    }

    /// <summary>
    /// On a replay, walks back from the final index over skipped steps; the same flags [true, true,
    /// false, true] give 2. This needs at least one step that is not marked for replay skipping.
    /// </summary>
    public int GetLastStepIndex(bool isReplay)
    {
        int lastStepIndex = TotalSteps - 1;

        if (isReplay)
        {
            while (GetStep(lastStepIndex).SkipInReplay)
            {
                lastStepIndex--;
            }
        }

        return lastStepIndex;
    }

    /// <summary>
    /// Both checks recompute the bound on every call.
    /// </summary>
    public bool IsFirstStep(int index, bool isReplay)
    {
        return index == GetFirstStepIndex(isReplay);
    }

    public bool IsLastStep(int index, bool isReplay)
    {
        return index == GetLastStepIndex(isReplay);
    }

    public IEnumerable<Step> GetSteps()
    {
        return _steps;
    }
}
