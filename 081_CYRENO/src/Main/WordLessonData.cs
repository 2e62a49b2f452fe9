/*
 * Word lesson asset identified by prefecture and group, with optional explanation text and flags
 * for grammar and for skipping word pages.
 */
namespace Main
{
    using Tools;
    using Tools.Interfaces;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Scriptables/Lessons/Word Lesson")]
    public class WordLessonData : LessonData, IPrefectureAndGroup, IDescription
    {
        [SerializeField] private int _group;
        [SerializeField] private bool _hasGrammar;
        [SerializeField] private Optional<GameText> _lessonContent;
        [SerializeField] private bool _skipWordPages;

        /// <summary>
        /// The key is computed rather than stored, so changing the prefecture or group changes the
        /// key used in saved data.
        /// </summary>
        public override string Key => GetKey(Prefecture, _group);
        public int Group => _group;
        public bool HasGrammar => _hasGrammar;

        public bool HasExplanation => _lessonContent.Enabled;
        public bool SkipWordPages => _skipWordPages;

        public string Description
        {
            // Empty when the explanation is disabled.
            get => HasExplanation ? (string)GetExplanation() : "";
        }

        public GameText GetExplanation()
        {
            return _lessonContent.Value;
        }

        public static string GetKey(int prefecture, int @group)
        {
            // For example, prefecture 3 and group 2 give "p3g2".
            return $"p{prefecture}g{@group}";
        }
    }
}
