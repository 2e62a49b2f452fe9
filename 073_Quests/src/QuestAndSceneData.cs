/*
 * Asset listing quest and scene pairings, with a default entry. It can return the first pairing
 * whose quest or objective the save marks complete.
 */
using Tools;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Quests/Quest & Scenes")]
    public class QuestAndSceneData : StaticDataHolder<QuestAndScene[]>
    {
        [SerializeField] private QuestAndScene _default;
        
        public QuestAndScene GetDefault()
        {
            return _default;
        }

        /// <summary>
        /// Array order decides the result: if entries A and B are both completed, A is returned.
        /// When none is completed, or the array is empty, the default entry is returned.
        /// </summary>
        public QuestAndScene GetFirstCompleted(QuestSaveDataHolder save)
        {
            foreach (QuestAndScene element in Value)
            {
                if (element.IsCompleted(save))
                {
                    return element;
                }
            }
            return _default;
        }
    }
}
