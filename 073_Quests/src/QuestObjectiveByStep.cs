/*
 * Abstract objective whose subclasses report numeric progress. It appends that progress to the
 * description as a suffix unless this is turned off in the inspector.
 */
using UnityEngine;

namespace Quests
{
    public abstract class QuestObjectiveByStep : QuestObjective
    {
        [SerializeField] private bool _addProgressSuffix = true;
        
        public abstract (int value, int goal) GetCurrentProgress();

        /// <summary>
        /// If GetCurrentProgress returns (2, 5), the suffix is "(2/5)" and the full description
        /// becomes the base text, a space, then "(2/5)".
        /// </summary>
        protected override string GetDescriptionSuffix()
        {
            if (!_addProgressSuffix) return "";
            (int value, int goal) = GetCurrentProgress();
            return $"({value}/{goal})";
        }
    }
}
