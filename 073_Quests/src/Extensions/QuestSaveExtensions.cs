/*
 * Extension methods on QuestSaveDataHolder that read the quest save record for a directory, query
 * or change it, and write it back. Each changing method does its own ReadData, edits copies of the
 * arrays C and R through lists or LINQ filters, and ends with at most one WriteData. Quests and
 * objectives are matched only by their Key strings. On a null read, CompleteQuestIfNeeded and
 * StartQuestIfNeeded build a new record, while the other methods return without writing or return
 * false.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace Quests.Extensions
{
    public static class QuestSaveExtensions
    {
        public static void CompleteQuestIfNeeded(this QuestSaveDataHolder questSavedData,
            string saveDirectory, Quest quest, Quest previousQuest = null)
        {
            // Returning early when the key is already in C means a repeat call neither reorders C
            // nor writes.
            SerializableQuestSaveData saveData = questSavedData.ReadData(saveDirectory);
            if (saveData != null && saveData.C != null && saveData.C.Contains(quest.Key))
                return;

            if (saveData == null)
            {
                saveData = new SerializableQuestSaveData();
            }

            // Copying into a list keeps the stored order for the insert below; a null C starts as
            // an empty list.
            List<string> completedQuests = new List<string>(saveData.C ?? new string[0]);
            if (previousQuest != null)
            {
                int previousIndex = completedQuests.IndexOf(previousQuest.Key);
                if (previousIndex >= 0)
                {
                    // Inserting right after the previous quest keeps the two adjacent: with C =
                    // [a, b], previousQuest a and quest x, the result is [a, x, b]. If the
                    // previous key is not in C, the new key is appended instead.
                    completedQuests.Insert(previousIndex + 1, quest.Key);
                }
                else
                {
                    completedQuests.Add(quest.Key);
                }
            }
            else
            {
                completedQuests.Add(quest.Key);
            }

            // Any R entry with the same key is dropped, so after this call the key sits in C and
            // not in R.
            if (!saveData.R.IsNullOrEmpty() && saveData.R.Any(q => q.K == quest.Key))
            {
                saveData.R = saveData.R.Where(q => q.K != quest.Key).ToArray();
            }

            saveData.C = completedQuests.ToArray();

            questSavedData.WriteData(saveDirectory, saveData);
        }

        public static void RemoveQuestIfStartedOrCompleted(this QuestSaveDataHolder questSavedData,
            string saveDirectory, Quest quest)
        {
            SerializableQuestSaveData saveData = questSavedData.ReadData(saveDirectory);
            if (saveData == null)
                return;

            // Only one array changes per call: if the key is in C it is removed from C and the
            // method returns before R is looked at; otherwise matching R entries are removed.
            // Nothing is written when the key is in neither.
            if (!saveData.C.IsNullOrEmpty() && saveData.C.Contains(quest.Key))
            {
                saveData.C = saveData.C.Where(k => k != quest.Key).ToArray();
                questSavedData.WriteData(saveDirectory, saveData);
                return;
            }

            if (!saveData.R.IsNullOrEmpty()
                && saveData.R.Any(r => r.K == quest.Key))
            {
                saveData.R = saveData.R.Where(r => r.K != quest.Key).ToArray();
                questSavedData.WriteData(saveDirectory, saveData);
            }
        }

        public static void StartQuestIfNeeded(this QuestSaveDataHolder questSavedData,
            string saveDirectory, Quest quest)
        {
            SerializableQuestSaveData saveData = questSavedData.ReadData(saveDirectory);
            // With no saved record, a new one holds just this quest in R with an empty O, and C
            // stays unset.
            if (saveData == null)
            {
                saveData = new SerializableQuestSaveData
                {
                    R = new[]
                    {
                        new SerializableRunningQuestData
                        {
                            K = quest.Key,
                            O = new string[0]
                        }
                    }
                };
                questSavedData.WriteData(saveDirectory, saveData);
                return;
            }

            // A key already in C or in R is not started again, so this method never adds a
            // duplicate R entry.
            if (saveData.C != null && saveData.C.Contains(quest.Key))
                return;

            if (saveData.R != null && saveData.R.Any(r => r.K == quest.Key))
                return;

            List<SerializableRunningQuestData> runningQuests
                = new List<SerializableRunningQuestData>(saveData.R ?? new SerializableRunningQuestData[0]);
            runningQuests.Add(new SerializableRunningQuestData
            {
                K = quest.Key,
                O = new string[0]
            });
            saveData.R = runningQuests.ToArray();

            questSavedData.WriteData(saveDirectory, saveData);
        }

        public static bool IsQuestObjectiveCompleted(this QuestSaveDataHolder questSavedData,
            string saveDirectory, QuestObjective objective, Quest quest)
        {
            SerializableQuestSaveData data = questSavedData.ReadData(saveDirectory);
            if (data == null)
                return false;

            // A quest in C counts every one of its objectives as done, whatever its O holds.
            if (!data.C.IsNullOrEmpty() && data.C.Contains(quest.Key))
                return true;

            if (!data.R.IsNullOrEmpty())
            {
                // Only the first R entry with this key is checked for the objective's key.
                SerializableRunningQuestData runningData
                    = data.R.FirstOrDefault(q => q.K == quest.Key);
                if (runningData != null && runningData.O != null && runningData.O.Contains(objective.Key))
                    return true;
            }

            return false;
        }

        public static bool IsQuestCompleted(this QuestSaveDataHolder questSavedData,
            string saveDirectory, Quest completedQuest)
        {
            SerializableQuestSaveData data = questSavedData.ReadData(saveDirectory);
            if (data == null || data.C.IsNullOrEmpty())
                return false;
            if (data.C.Contains(completedQuest.Key))
                return true;

            return false;
        }

        public static void StartQuestIfOtherIsCompleted(this QuestSaveDataHolder questSavedData,
            string saveDirectory, Quest completedQuest, Quest newQuest)
        {
            SerializableQuestSaveData data = questSavedData.ReadData(saveDirectory);
            // Nothing happens unless completedQuest's key is in C.
            if (data == null || data.C.IsNullOrEmpty())
                return;
            if (!data.C.Contains(completedQuest.Key))
                return;

            List<SerializableRunningQuestData> runningQuests
                = new List<SerializableRunningQuestData>(data.R ?? new SerializableRunningQuestData[0]);
            // Only R is searched for newQuest's key before a new entry with an empty O is
            // appended.
            if (runningQuests.Any(q => q.K == newQuest.Key))
                return;

            runningQuests.Add(new SerializableRunningQuestData
            {
                K = newQuest.Key,
                O = new string[0]
            });
            data.R = runningQuests.ToArray();
            questSavedData.WriteData(saveDirectory, data);
        }
    }
}
