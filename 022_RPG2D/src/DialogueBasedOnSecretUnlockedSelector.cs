/*
 * Chooses a dialogue from which secrets the saved secret data reports as found. Entries are tested
 * in array order and the first found secret supplies its dialogue. When none of the listed secrets
 * is found, the default dialogue is returned.
 */
using Dialogue;
using System;
using Tools;
using UnityEngine;

namespace RPG2D
{
    using Secrets;

    public class DialogueBasedOnSecretUnlockedSelector : MonoBehaviour, IDialogueSelector
    {

        [Serializable]
        public class DialogueBasedOnSecret
        {
            public SecretData Secret;
            public DialogueNodeData Dialogue;
        }

        [SerializeField]
        private SecretsSavedDataHolder _secretSavedData;
        [SerializeField]
        private DialogueNodeData _defaultDialogue;
        [SerializeField]
        [Tooltip("By priority order")]
        private DialogueBasedOnSecret[] _dialoguesBasedOnSecret;

        public DialogueNodeData GetDialogue()
        {
            foreach (DialogueBasedOnSecret s in _dialoguesBasedOnSecret)
            {
                // When several secrets are found, the earliest entry wins.
                if(_secretSavedData.IsSecretFound(s.Secret))
                {
                    return s.Dialogue;
                }
            }
            return _defaultDialogue;
        }
    }
}
