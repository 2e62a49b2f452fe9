/*
 * Lesson asset that is also its own single topic, with an explicit key, lesson text used as its
 * description, a grammar flag, and example sentences resolved by key.
 */
namespace Main
{
    using System.Linq;
    using Tools;
    using Tools.Interfaces;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Scriptables/Lessons/Single topic lesson")]
    public class SingleTopicLessonData : LessonData, IDescription, ILessonTopic
    {
        [SerializeField] private string _key;
        [SerializeField] private GameText _lessonContent;
        [SerializeField, Tooltip("Should be sorted in the displayed order. Can be empty.")]
        private string[] _exempleSentenceKeys;

        [SerializeField] private ExempleSentencesDictionary _exempleSentenceDictionary;
        [SerializeField] private bool _isGrammar;

        public override string Key => _key;
        /// <summary>
        /// The sentences are looked up in the dictionary on every access, following the order of
        /// the key array; an empty array gives an empty result.
        /// </summary>
        public ExempleSentence[] ExempleSentences => _exempleSentenceKeys.Select(_exempleSentenceDictionary.Get).ToArray();

        public string Description => _lessonContent;
        public bool IsGrammar => _isGrammar;
    }
}
