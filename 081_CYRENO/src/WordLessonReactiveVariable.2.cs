/*
 * Asset type holding a reactive WordLessonData value, created from the Scriptables/Lessons menu.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Lessons/Word Lesson Reactive Variable")]
public class WordLessonReactiveVariable : ReactiveVariable<WordLessonData>
{
}
