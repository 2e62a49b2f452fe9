/*
 * Chooses a dialogue from quest progress read through the quest save-data holder. Entries are
 * checked in array order, and the first whose objective is completed supplies the dialogue. When
 * no objective in the list is completed, the default dialogue is returned.
 */
using Dialogue;
using Quests;
using System;
using UnityEngine;

namespace RPG2D
{
    public class DialogueBasedOnQuestObjectiveSelector : MonoBehaviour, IDialogueSelector
    {

        [Serializable]
        public class DialogueBasedOnObjectives
        {
            public QuestObjective Objective;
            public DialogueNodeData Dialogue;
        }

        [SerializeField]
        private QuestSaveDataHolder _questData;
        [SerializeField]
        private DialogueNodeData _defaultDialogue;
        [SerializeField]
        [Tooltip("By priority order")]
        private DialogueBasedOnObjectives[] _dialogueBasedOnObjectives;

        public DialogueNodeData GetDialogue()
        {
            foreach (DialogueBasedOnObjectives s in _dialogueBasedOnObjectives)
            {
                // When several listed objectives are completed, the one listed first decides, so
                // later story stages need to sit earlier in the array.
                if(_questData.IsObjectiveCompleted(s.Objective))
                {
                    return s.Dialogue;
                }
            }
            return _defaultDialogue;
        }

    }
    
}
