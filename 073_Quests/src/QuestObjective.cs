/*
 * Authoring asset for one quest objective: its key, localized description, and optional links to a
 * prerequisite objective, a hint and a hint-related objective. There are also flags for hiding the
 * objective and for depending on earlier objectives. Each Optional field is read through a
 * property that returns null when the field is disabled. Subclasses can extend the description
 * text through GetDescriptionSuffix.
 */
using Tools;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Quests/Objective")]
    public class QuestObjective : ScriptableObject
    {
        [SerializeField] private string _key;
        [SerializeField] protected GameText _description;
        [SerializeField] private Optional<QuestObjective> _dependsOnObjective;
        [SerializeField, Tooltip("If true, will not be displayed to the player. Can be used to store not story related actions.")]
        private bool _hiddenObjective;
        
        [SerializeField] private Optional<GameText> _objectiveHint;
        [SerializeField, Tooltip("If filled, the hint will be visible only when the objective is completed")]
        private Optional<QuestObjective> _hintRelatedObjective;

        /// <summary>
        /// Null when the dependency is disabled, even if a value is assigned in the inspector.
        /// </summary>
        public QuestObjective DependantObjective
        {
            get
            {
                if (!_dependsOnObjective.Enabled)
                {
                    return null;
                }
                return _dependsOnObjective.Value;
            }
        }

        /// <summary>
        /// Null when no hint is enabled.
        /// </summary>
        public GameText ObjectiveHint
        {
            get
            {
                if (!_objectiveHint.Enabled)
                {
                    return null;
                }
                return _objectiveHint.Value;
            }
        }
        
        /// <summary>
        /// Null when disabled, even if a value is assigned.
        /// </summary>
        public QuestObjective HintRelatedObjective
        {
            get
            {
                if (!_hintRelatedObjective.Enabled)
                {
                    return null;
                }
                return _hintRelatedObjective.Value;
            }
        }
        
        /// <summary>
        /// Defaults to true for newly created objective assets.
        /// </summary>
        [SerializeField] private bool _dependsOnPreviousObjectives = true;
  
        public string Key => _key;

        /// <summary>
        /// Returns the key, so logs and string concatenations show the objective key.
        /// </summary>
        public override string ToString()
        {
            return _key;
        }

        /// <summary>
        /// Joins the description's string form, a space and the suffix. The base suffix is empty,
        /// so the base result ends with a trailing space; QuestObjectiveByStep fills that slot with
        /// a progress count.
        /// </summary>
        public virtual string GetDescription()
        {
            return _description + " " + GetDescriptionSuffix();
        }

        public GameText GetBaseDescription()
        {
            return _description;
        }

        public bool DependsOnPreviousObjectives()
        {
            return _dependsOnPreviousObjectives;
        }

        public bool IsHiddenObjective()
        {
            return _hiddenObjective;
        }

        protected virtual string GetDescriptionSuffix()
        {
            return "";
        }
    }
}
