/*
 * Chooses a dialogue node from the number of unlocked kanji, and falls back to the default node
 * when no threshold is reached.
 */
using System;
using Dialogue;
using UnityEngine;

public class DialogueBasedOnKanjiUnlockedSelector : MonoBehaviour, IDialogueSelector
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    [SerializeField] private DialogueNodeData _defaultDialogue;
    [SerializeField] private DialogueAndKanji[] _dialogues;

    public DialogueNodeData GetDialogue()
    {
        int kanjiUnlockedNumber = _wordSavedData.GetKanjiUnlockedNumber();
        // Entries are checked in array order and the first one whose threshold is reached wins, so
        // higher thresholds must come first. For example, with 10 unlocked kanji and thresholds
        // 20, 5, 0, the entry with 5 is returned.
        foreach (var dialogueAndKanji in _dialogues)
        {
            if (kanjiUnlockedNumber >= dialogueAndKanji.KanjiNumber)
            {
                return dialogueAndKanji.Dialogue;
            }
        }
        
        return _defaultDialogue;
    }

    [Serializable]
    class DialogueAndKanji
    {
        public int KanjiNumber;
        public DialogueNodeData Dialogue;
    }
}
