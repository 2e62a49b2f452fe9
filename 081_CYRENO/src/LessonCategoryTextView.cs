/*
 * Sets the text once, at start, to the library's label for the category of the nearest parent
 * ILessonCategory.
 */
using TextTools;
using UnityEngine;

public class LessonCategoryTextView : BasicText
{
   [SerializeField] private LessonCategoryDataLibrary _library;   

   private void Start()
   {
      SetText(_library.GetLabel(GetComponentInParent<ILessonCategory>().Category));
   }
}
