/*
 * Abstract base asset for every kind of lesson, holding its title, NPC, music reference,
 * prefecture number and a flag that drops its exercises; each subclass supplies its own key.
 */
namespace Main
{
    using Tools;
    using Tools2D.NPC;
    using UnityEngine;

    public abstract class LessonData : ScriptableObject, IPrefecture
    {
        [SerializeField] private GameText _title;
        [SerializeField] private NPCData _npc;
        [SerializeField] private AssetReferenceAudio _musicRef;
        [SerializeField, Tooltip("If true, this lesson will have no exercices, even if they are possible.")] private bool _skipExercices;
        [SerializeField] private int _prefecture;

        /// <summary>
        /// LessonDataList uses this key to find lessons, and the saved data uses it to record
        /// completed and running lessons.
        /// </summary>
        public abstract string Key { get; }

        public GameText Title => _title;
        public NPCData NPC => _npc;
        public AssetReferenceAudio MusicRef => _musicRef;

        public bool SkipExercices => _skipExercices;
        public int Prefecture => _prefecture;
    }
}
