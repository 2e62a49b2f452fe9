/*
 * Asset that picks a sprite for a quest: the optional icon for optional quests and the main icon
 * otherwise.
 */
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Quests/Icons")]
    public class QuestIcons : ScriptableObject
    {
        [SerializeField] private Sprite _mainQuestIcon;
        [SerializeField] private Sprite _optionalQuestIcon;

        public Sprite GetQuestIcon(Quest quest)
        {
            // A null quest gets the main icon, so only a non-null optional quest ever gets the
            // optional icon.
            if (quest == null)
            {
                return _mainQuestIcon;
            }
            if (!quest.IsOptional)
            {
                return _mainQuestIcon;
            }

            return _optionalQuestIcon;
        }
    }
}
