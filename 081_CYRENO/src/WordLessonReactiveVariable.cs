/*
 * Asset type holding a reactive WordLessonData value, creatable from the asset menu.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Lessons/Word Lesson Reactive Variable")]
public class WordLessonReactiveVariable : ReactiveVariable<WordLessonData>
{        
}
