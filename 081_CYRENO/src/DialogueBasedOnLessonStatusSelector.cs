/*
 * Chooses a dialogue node from the saved progress of one configured lesson.
 */
using Dialogue;
using UnityEngine;

public class DialogueBasedOnLessonStatusSelector : MonoBehaviour, IDialogueSelector
{
    [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
    
    [SerializeField] private LessonData _lessonData;
    [SerializeField] private DialogueNodeData _lessonNotStartedDialogue;
    [SerializeField] private DialogueNodeData _lessonStartedDialogue;
    [SerializeField] private DialogueNodeData _lessonFinishedDialogue;

    public DialogueNodeData GetDialogue()
    {
        // Finished is tested before started, so a lesson that reports both gets the finished
        // dialogue. A lesson that reports neither gets the not-started dialogue.
        if (_lessonSavedData.IsLessonFinished(_lessonData))
        {
            return _lessonFinishedDialogue;
        }

        if (_lessonSavedData.IsLessonStarted(_lessonData))
        {
            return _lessonStartedDialogue;
        }

        return _lessonNotStartedDialogue;
    }
}
