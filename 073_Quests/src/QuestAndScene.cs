/*
 * Serializable pairing of a quest, an optional objective, a scene reference and a spawn point,
 * exposed as an ISpawnPoint. IsCompleted checks the save for the objective when one is enabled,
 * and otherwise checks the whole quest. Scene and spawn members pass through to the referenced
 * holders.
 */
using System;
using SceneTools;
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace Quests
{
    [Serializable]
    public class QuestAndScene : ISpawnPoint
    {
        [SerializeField] private Quest _quest;
        [SerializeField] private SceneReferenceHolder _scene;
        [SerializeField] private Optional<QuestObjective> _objective;
        [SerializeField] private SpawnPoint _spawn;

        public Quest Quest => _quest;

        /// <summary>
        /// A disabled optional yields null even if a value is assigned, which makes IsCompleted
        /// fall back to the quest check.
        /// </summary>
        public QuestObjective Objective
        {
            get
            {
                if (!_objective.Enabled)
                {
                    return null;
                }
                return _objective.Value;
            }
        }
        
        public string ScenePath => _scene.Path;

        public SceneReferenceHolder Scene => _scene;

        public string SceneTag => _scene.Tag;

        public int SpawnPointValue => _spawn.SpawnPointValue;

        public bool IsCompleted(QuestSaveDataHolder save)
        {
            // An entry with no quest assigned never counts as completed, so
            // QuestAndSceneData.GetFirstCompleted passes over it.
            if (_quest == null)
            {
                return false;
            }
            if (Objective != null)
            {
                return save.IsObjectiveCompleted(Objective, _quest);
            }
            return save.IsQuestCompleted(Quest);
        }
    }
}
