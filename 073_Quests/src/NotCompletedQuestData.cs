/*
 * Save record for a quest still in progress: its key plus the keys of objectives completed so far,
 * kept free of duplicates. Whether the whole quest is done is judged against a Quest asset's
 * objective list. The record converts to and from a serializable form whose K field holds the
 * quest key and O the completed objective keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quests
{
    public class NotCompletedQuestData : QuestSaved
    {
        private List<string> _completedObjectiveKeys = new List<string>();

        public NotCompletedQuestData(string key) : base(key)
        {
        }

        /// <summary>
        /// Duplicate keys are ignored, so completing the same objective twice leaves one entry.
        /// </summary>
        public void CompleteObjective(string key)
        {
            if (!_completedObjectiveKeys.Contains(key))
            {
                _completedObjectiveKeys.Add(key);
            }
        }

        public bool IsObjectiveCompleted(string key)
        {
            return _completedObjectiveKeys.Contains(key);
        }

        /// <summary>
        /// A quest with no objectives counts as fully completed; any objective whose key is not
        /// recorded returns false. Recorded keys that the quest does not contain are ignored.
        /// </summary>
        public bool AreAllObjectivesCompleted(Quest questGameData)
        {
            foreach (QuestObjective objective in questGameData.GetObjectives())
            {
                if (!_completedObjectiveKeys.Contains(objective.Key))
                {
                    return false;
                }
            }
 
            return true;
        }

        /// <summary>
        /// Copies the key list into a new list, so later CompleteObjective calls on either record
        /// do not affect the other.
        /// </summary>
        public NotCompletedQuestData Clone()
        {
            NotCompletedQuestData data = new NotCompletedQuestData(Key);
            List<string> newTriggeredObjectives = new List<string>();
            foreach (string objectiveTrigger in _completedObjectiveKeys)
            {
                newTriggeredObjectives.Add(objectiveTrigger);
            }
            data._completedObjectiveKeys = newTriggeredObjectives;
            return data;
        }

        public SerializableRunningQuestData ToSerializable()
        {
            return new SerializableRunningQuestData
            {
                K = Key,
                O = _completedObjectiveKeys.ToArray()
            };
        }

        /// <summary>
        /// A null O array becomes an empty list, so later Contains and Add calls on the record
        /// work.
        /// </summary>
        public static NotCompletedQuestData FromSerializable(SerializableRunningQuestData serializableData)
        {
            var result = new NotCompletedQuestData(serializableData.K)
            {
                _completedObjectiveKeys = serializableData.O == null
                    ? new List<string>()
                    : serializableData.O.ToList()
            };
            return result;
        }
    }
}
