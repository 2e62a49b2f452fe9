/*
 * Fills the reading exercise panel by pushing the exercise's dictionary entry into the panel's
 * entry container, which drives the views bound to it.
 */
using UnityEngine;

public class WriteReadingExercicePanelView : LessonExercicePanelView<WriteEntryReadingExercice>
{
    [SerializeField]
    DictionaryEntryDataContainer _entryData;

    protected override void Init(WriteEntryReadingExercice minigame)
    {
        _entryData.SetValue(minigame.Entry, true);
    }
}
