using UnityEngine;

/// <summary>
/// Asset that carries the chosen status from the button that opens the stats screen to the dropdown
/// on that screen.
/// </summary>
[CreateAssetMenu(menuName = "Scriptables/Variables/WordLearnStatusSelection")]
public class WordLearnStatusSelectionVariable : ScriptableObject
{
    public bool SelectAll { get; private set; }

    /// <summary>
    /// If SelectAll is true, then it should not be used.
    /// </summary>
    public LearningStatus LearningStatus { get; private set; }

    public void SetSelectAll(bool selectAll)
    {
        SelectAll = selectAll;
    }

    public void SetLearningStatus(LearningStatus learningStatus)
    {
        LearningStatus = learningStatus;
    }
}
