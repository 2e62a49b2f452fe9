/*
 * Asset that describes an introduction: the scene it runs in, the scene and spawn point to load
 * afterwards, and an ordered list of steps. In a replay, leading and trailing steps flagged
 * SkipInReplay are trimmed by the first and last index helpers, and the container uses them to
 * decide where to start and when to finish.
 */
using System;
using System.Collections.Generic;
using SceneTools;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Introduction")]
public class IntroductionData : ScriptableObject
{
    [Serializable]
    public class Step
    {
        public GameText Text;

        public IntroductionScreenType ScreenType;

        public bool SkipInReplay;

        public AudioClip VoiceClip;
        public bool AutoNextStep = true;
        public bool CanGoBack = true;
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

    public int GetFirstStepIndex(bool isReplay)
    {
        // Counts the leading steps flagged to skip: flags [true, true, false] give 2 for a replay
        // and 0 otherwise. If every step is flagged, the result equals TotalSteps.
        int index = 0;
        if (isReplay)
        {
            foreach (var step in _steps)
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

    public int GetLastStepIndex(bool isReplay)
    {
        // Walks back over the trailing steps flagged to skip: flags [false, true, true] give 0 for
        // a replay and 2 otherwise.
        int index = TotalSteps - 1;
        if (isReplay)
        {
            while (GetStep(index).SkipInReplay)
            {
                index--;
            }
        }

        return index;
    }

    /// <summary>
    /// Compares against the trimmed bounds, so in a replay the first non-skipped step counts as
    /// first.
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
