/*
 * At Start, sets the text once to the library label for the parent ILessonCategory's category.
 */
using TextTools;
using UnityEngine;

public class LessonCategoryTextView : BasicText
{
    [SerializeField]
    private LessonCategoryDataLibrary _library;

    private void Start()
    {
        SetText(_library.GetLabel(GetComponentInParent<ILessonCategory>().Category));
    }
}
