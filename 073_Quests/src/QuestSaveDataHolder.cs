/*
 * Tracks the player's quest progress as reactive collections of running and completed quest
 * records, plus the quest and objective currently being followed, and persists them through the
 * JSON save base class. Quest definitions come from a serialized quest list and are matched to
 * records by key. Starting quests and completing objectives or quests change the collections,
 * raise the started, objective-completed and quest-completed streams, and call Save unless told
 * not to. Load rebuilds both collections from the serialized arrays C and R, then picks a quest to
 * follow. ToSerializableData writes the collections back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Quests/Save Data")]
    public class QuestSaveDataHolder : JsonBasedSaveData<SerializableQuestSaveData>
    {
        /// <summary>
        /// Holds one record per finished quest key; Load can append duplicates, which
        /// ToSerializableData removes with Distinct.
        /// </summary>
        private readonly ReactiveCollection<CompletedQuestData> _completedQuests = new ReactiveCollection<CompletedQuestData>();
        /// <summary>
        /// Running records are replaced, never edited in place, when an objective completes, so
        /// subscribers see a replace at the same index.
        /// </summary>
        private readonly ReactiveCollection<NotCompletedQuestData> _runningQuests = new ReactiveCollection<NotCompletedQuestData>();
        
        /// <summary>
        /// Null when nothing is being followed, for example after ClearContent or when no quest is
        /// running.
        /// </summary>
        private readonly ReactiveProperty<NotCompletedQuestData> _currentQuest = new ReactiveProperty<NotCompletedQuestData>();
        private readonly ReactiveProperty<QuestObjective> _currentObjective = new ReactiveProperty<QuestObjective>();
        
        private readonly Subject<(Quest, QuestObjective)> _onObjectiveCompleted = new Subject<(Quest Quest, QuestObjective Objective)>();
        private readonly Subject<Quest> _onQuestCompleted = new Subject<Quest>();
        private readonly Subject<Quest> _onQuestStarted = new Subject<Quest>();

        [SerializeField] private QuestArrayDataHolder _gameQuestList = default;

        public IReadOnlyReactiveCollection<CompletedQuestData> CompletedQuests => _completedQuests;
        public IReadOnlyReactiveCollection<NotCompletedQuestData> NotCompletedQuests => _runningQuests;
        public IReadOnlyReactiveProperty<NotCompletedQuestData> CurrentQuest => _currentQuest;
        public IReadOnlyReactiveProperty<QuestObjective> CurrentObjective => _currentObjective;
        
        public IObservable<(Quest Quest, QuestObjective Objective)> OnObjectiveCompleted => _onObjectiveCompleted;
        public IObservable<Quest> OnQuestCompleted => _onQuestCompleted;
        public IObservable<Quest> OnQuestStarted => _onQuestStarted;

        public void StartQuest(Quest quest, bool autoSwitchToQuest = true)
        {
            // A completed quest is never restarted; a quest that is already running skips creation
            // and is only followed.
            if (IsQuestCompleted(quest)) return;

            if (!IsStarted(quest))
            {
                var notCompletedQuestData = new NotCompletedQuestData(quest.Key);
                _runningQuests.Add(notCompletedQuestData);
                
                _onQuestStarted.OnNext(quest);
                
                Save();
            }

            if (!autoSwitchToQuest) return;
            
            FollowQuest(quest);
        }

        private void SetCurrentQuestAuto()
        {
            // OrderBy is stable and ascending, so LastOrDefault takes the last-added main quest
            // (key 1), then optional quests (0), then records with unknown keys (-1). For running
            // [A main, B optional, C main] it picks C; an empty list gives null.
            var questToFocus = _runningQuests.OrderBy(q =>
            {
                Quest questData = GetQuestData(q);
                if (questData == null)
                {
                    return -1;
                }

                return questData.IsOptional ? 0 : 1;
            }).LastOrDefault();

            // A null record is passed on too, which clears both the current quest and the current
            // objective.
            FollowQuest(questToFocus);
        }

        public void FollowQuest(NotCompletedQuestData quest)
        {
            _currentQuest.Value = quest;
            FollowObjective(GetCurrentObjectiveFromQuest(quest));
        }

        public void FollowQuest(Quest quest)
        {
            // Gives a null record, and so clears the focus, when the quest is not running.
            FollowQuest(GetNotCompletedQuest(quest));
        }

        public void FollowObjective(QuestObjective questObjective)
        {
            _currentObjective.Value = questObjective;
        }

        public Quest GetCurrentQuest()
        {
            return GetQuestData(_currentQuest.Value);
        }

        public Quest GetQuestData(NotCompletedQuestData notCompletedQuest)
        {
            if (notCompletedQuest == null)
            {
                return null;
            }
            
            // Returns null when the key is not in the game's quest list.
            return _gameQuestList.Value.FirstOrDefault(q => q.Key == notCompletedQuest.Key);
        }

        private QuestObjective GetCurrentObjectiveFromQuest(NotCompletedQuestData quest)
        {
            return GetCurrentObjectiveFromQuest(GetQuestData(quest));
        }

        /// <summary>
        /// Walks the objectives in order and returns the first one that is visible and incomplete
        /// and whose gates are open. If it depends on previous objectives, every earlier one,
        /// hidden ones included, must be complete. If it has a DependantObjective, that objective
        /// must be complete. For [o1 done, o2 hidden and open, o3 depends on previous], o2 is
        /// skipped as hidden, the flag turns false, and o3 is blocked.
        /// </summary>
        private QuestObjective GetCurrentObjectiveFromQuest(Quest quest)
        {
            if (quest == null) return null;
            QuestObjective[] objectives = quest.GetObjectives();
            bool previousObjectivesCompleted = true;
            foreach (var questObjective in objectives)
            {
                if (questObjective.IsHiddenObjective() == false &&
                    (IsObjectiveCompleted(questObjective, quest) == false) &&
                    (questObjective.DependsOnPreviousObjectives() == false || previousObjectivesCompleted))
                         
                {
                    if (questObjective.DependantObjective == null || IsObjectiveCompleted(questObjective.DependantObjective, quest))
                    {
                        return questObjective;
                    }
                }

                // Updated after the check, so the flag covers only the objectives before the next
                // one.
                previousObjectivesCompleted = previousObjectivesCompleted && IsObjectiveCompleted(questObjective, quest);
            }

            return null;
        }

        public void CompleteQuest(Quest quest, bool save = true)
        {
            if (IsQuestCompleted(quest)) return;

            // Objectives are completed without auto-switching or saving. Once the last one moves
            // the quest to the completed list, the remaining calls return early because every
            // objective of a completed quest counts as done.
            foreach (QuestObjective objective in quest.GetObjectives())
            {
                CompleteObjective(quest, objective, false, false);
            }
            
            if (save) Save();
        }

        public void CompleteObjective(Quest quest, QuestObjective objective, bool autoSwitchToQuest = true, bool save = true)
        {
            if (IsObjectiveCompleted(objective, quest)) return;

            // Starting first makes sure the lookup below finds a running record; a completed quest
            // never reaches here because of the check above.
            if (!IsStarted(quest))
            {
                StartQuest(quest, autoSwitchToQuest);
            }

            var notCompletedQuestData = GetNotCompletedQuest(quest);
            // The original record is kept unchanged so that IndexOf and the current-quest
            // comparison below can still find it.
            var notCompletedQuestToInsert = notCompletedQuestData.Clone();
            notCompletedQuestToInsert.CompleteObjective(objective.Key);

            // The check runs on the clone so that it includes this objective. Finishing the last
            // objective moves the quest to the completed list and picks a new quest to follow.
            if (notCompletedQuestToInsert.AreAllObjectivesCompleted(quest))
            {
                MarkQuestAsCompleted(quest);
            }
            else
            {
                var questIndex = _runningQuests.IndexOf(notCompletedQuestData);
                _runningQuests[questIndex] = notCompletedQuestToInsert;
                
                // Need to update quests directly
                if (_currentQuest.Value == notCompletedQuestData)
                {
                    _currentQuest.Value = notCompletedQuestToInsert;
                }

                if (autoSwitchToQuest)
                {
                    FollowQuest(notCompletedQuestToInsert);
                }
                else
                {
                    FollowObjective(GetCurrentObjectiveFromQuest(notCompletedQuestToInsert));
                }
            }
            
            // Raised after the state is updated; when this objective finishes the quest,
            // OnQuestCompleted has already fired.
            _onObjectiveCompleted.OnNext((quest, objective));
            
            if (save) Save();
        }

        private NotCompletedQuestData GetNotCompletedQuest(Quest quest)
        {
            return _runningQuests.FirstOrDefault(q => q.Equals(quest));
        }

        public bool IsObjectiveCompleted(QuestObjective objective, Quest quest)
        {
            // Every objective of a completed quest counts as completed, even ones never marked
            // individually.
            return IsQuestCompleted(quest) || _runningQuests.Any(q => q.Equals(quest) && q.IsObjectiveCompleted(objective.Key));
        }

        public bool IsObjectiveCompleted(QuestObjective objective)
        {
            // Uses the first quest in the game list that contains this objective.
            var quest = _gameQuestList.Value.FirstOrDefault(q => q.GetObjectives().Any(obj => objective.Equals(obj)));

            return IsObjectiveCompleted(objective, quest);
        }

        private void AddCompletedQuest(CompletedQuestData completedQuest)
        {
            _completedQuests.Add(completedQuest);
        }

        private void AddNotCompletedQuest(NotCompletedQuestData notCompletedQuest)
        {
            _runningQuests.Add(notCompletedQuest);
        }

        private void MarkQuestAsCompleted(Quest quest)
        {
            // Prevents a second completed record for the same key.
            if (IsQuestCompleted(quest)) return;
            var notCompletedQuestData = _runningQuests.FirstOrDefault(q => q.Key == quest.Key);
            _runningQuests.Remove(notCompletedQuestData);
            _completedQuests.Add(new CompletedQuestData(quest.Key));
            _onQuestCompleted.OnNext(quest);
            
            // The finished quest has already been removed, so the automatic choice falls on
            // another running quest, or on none.
            SetCurrentQuestAuto();
        }

        public bool IsQuestCompleted(Quest quest)
        {
            return IsQuestCompleted(quest.Key);
        }

        public bool IsQuestCompleted(string questKey)
        {
            return _completedQuests.Any(q => q.Key == questKey);
        }

        private bool IsStarted(Quest quest)
        {
            return _runningQuests.Any(q => q.Key == quest.Key);
        }

        public List<Quest> GetCompletedQuests()
        {
            var completedQuests = new List<Quest>();
    
            foreach (var completedQuest in CompletedQuests)
            {
                completedQuests.Add(_gameQuestList.GetQuest(completedQuest.Key));
            }
            
            // Records are appended as quests finish, so reversing lists the most recently
            // completed quest first.
            completedQuests.Reverse();
            
            return completedQuests;
        }

        public int GetCompletedQuestsCount(bool includeMain = true, bool includeOptional = true)
        {
            if (!includeMain && !includeOptional)
            {
                return 0;
            }
            
            int count = 0;
            
            foreach (CompletedQuestData completedQuest in CompletedQuests)
            {
                var quest = _gameQuestList.GetQuest(completedQuest.Key);
                
                if (quest == null)
                {
                    continue;
                }

                // Else-if counts each quest at most once; with includeOptional false, an optional
                // quest falls through to the main branch, where !IsOptional rejects it.
                if (includeOptional && quest.IsOptional)
                {
                    count++;
                }
                else if (includeMain && !quest.IsOptional)
                {
                    count++;
                }
            }
            
            return count;
        }

        public List<Quest> GetCurrentQuests()
        {
            var currentQuests = new List<Quest>();
            
            foreach (var quest in NotCompletedQuests)
            {
                currentQuests.Add(_gameQuestList.Value.FirstOrDefault(q => quest.Equals(q)));
            }

            // Newest started quest first, matching GetCompletedQuests.
            currentQuests.Reverse();
            
            return currentQuests;
        }

        /// <summary>
        /// Appends to the existing collections without clearing them or checking for duplicates.
        /// </summary>
        public override void Load(SerializableQuestSaveData data)
        {
            if (data.C != null)
            {
                foreach (var key in data.C)
                {
                    AddCompletedQuest(new CompletedQuestData(key));
                }
            }

            if (data.R != null)
            {
                foreach (var serializable in data.R)
                {
                    AddNotCompletedQuest(NotCompletedQuestData.FromSerializable(serializable));
                }
            }
            
            // The followed quest is not saved, so it is chosen again after a load.
            SetCurrentQuestAuto();
        }

        protected override SerializableQuestSaveData ToSerializableData()
        {
            // R keeps each running record's own serializable form; C keeps only the distinct keys
            // of completed quests.
            return new SerializableQuestSaveData
            {
                R = _runningQuests.Select(q => q.ToSerializable()).ToArray(),
                C = _completedQuests.Select(q => q.Key).Distinct().ToArray(),
            };
        }

        /// <summary>
        /// Resets the collections and the followed quest; CurrentObjective is left as it was.
        /// </summary>
        protected override void ClearContent()
        {
            _completedQuests.Clear();
            _runningQuests.Clear();
            _currentQuest.Value = null;
        }
    }
}
