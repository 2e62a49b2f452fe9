/*
 * Sets its text to the library label for the nearest parent ILearningStatus, looked up on each
 * enable.
 */
using TextTools;
using Tools;
using UnityEngine;

public class LearningStatusLabelText : BasicText
{
    [SerializeField] private LearningStatusDataLibrary _data;
    private void OnEnable()
    {
        SetText(_data.GetLabel(GetComponentInParent<ILearningStatus>().LearningStatus));
    }
}
