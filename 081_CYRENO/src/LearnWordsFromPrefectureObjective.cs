/*
 * Step-based quest objective whose progress pair is taken entirely from the saved word data for
 * one prefecture and its selected groups.
 */
using Quests;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Custom Objectives/Learn word from prefecture objective")]
public class LearnWordsFromPrefectureObjective : QuestObjectiveByStep
{
    [SerializeField]
    private int _prefecture;

    [SerializeField, Tooltip("If left empty, correspond to all the group of the prefecture")]
    private int[] _groups;


    [SerializeField]
    private WordsSavedDataHolder _wordSavedData;

    public override (int, int) GetCurrentProgress()
    {
        // The pair is passed through unchanged, so its meaning is set by
        // GetWordDiscoveringProgress.
        return _wordSavedData.GetWordDiscoveringProgress(_prefecture, _groups);
    }
}
