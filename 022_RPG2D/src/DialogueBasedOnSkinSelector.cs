/*
 * Selects a dialogue from the player's skins. Each entry pairs a skin list and an All flag with a
 * dialogue, and the entries are tested in array order. SkinCheck tests each skin against either
 * the skins being worn or the skins unlocked, depending on _wearing. The first entry that passes
 * returns its dialogue; otherwise the default is returned.
 */
using Dialogue;
using System.Linq;
using Tools;
using Tools2D.Skin;
using UnityEngine;
namespace RPG2D
{
    public class DialogueBasedOnSkinSelector : MonoBehaviour, IDialogueSelector
    {
        [System.Serializable]
        private class DialogueAndSkins
        {
            public SkinElementData[] Skins;
            /// <summary>
            /// When true, every listed skin must pass SkinCheck; when false, a single passing skin
            /// is enough.
            /// </summary>
            public bool All;
            public DialogueNodeData Dialogue;
        }

        [SerializeField]
        private SkinSavedDataHolder _skinSavedData;
        [SerializeField]
        private SkinsUnlockedSavedDataHolder _unlockedSkinData;
        [SerializeField]
        private DialogueNodeData        _defaultDialogue;
        [SerializeField]
        [Tooltip("Ordered by priority (first has the priority)")]
        private DialogueAndSkins[]      _dialogues;
        [SerializeField]
        [Tooltip("The player should wear the skins. Otherwise, just check if it is unlocked")]
        private bool _wearing = true;

        public DialogueNodeData GetDialogue()
        {
            // This guard also keeps the foreach from running over a null array, which would throw.
            if(_dialogues.IsNullOrEmpty())
            {
                return _defaultDialogue;
            }

            foreach (DialogueAndSkins s in _dialogues)
            {
                // Enumerable.All is true on an empty Skins array and Any is false, so an entry
                // with no skins always matches when All is set and never matches when it is not.
                if(s.All && s.Skins.All(SkinCheck))
                {
                    return s.Dialogue;
                }
                else if(!s.All && s.Skins.Any(SkinCheck))
                {
                    return s.Dialogue;
                }
            }
            return _defaultDialogue;
        }

        private bool SkinCheck(SkinElementData skinElement)
        {
            if (!_wearing)
            {
                return _unlockedSkinData.IsUnlocked(skinElement);
            }

            return _skinSavedData.IsWearing(skinElement);
        }
    }
}
