/*
 * Discards the note held in the parent ModelContainer when triggered, for example by a double
 * click. An intruder is replaced by an EmptyNote and raises success events. Any other note costs a
 * life and raises fail events, but only when CanFail allows it. Otherwise the trigger does
 * nothing.
 */
using UnityEngine;
using Minigames;
using Tools;

namespace MelreRo.Views
{
    internal sealed class KanjiNoteGarbageThrower : MonoBehaviour, ITriggerable
    {
        [SerializeField] private GameLife _gameLife;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private GameConfig _config;
        [SerializeField] private IntReactiveVariable _step;

        private ModelContainer _data;

        private void Awake()
        {
            _data = GetComponentInParent<ModelContainer>();
        }

        public bool HasNoEffect() { return false; }
        
        public void Trigger(GameObject source)
        {
            var note = _data.GetValue<IKanjiNote>();

            if (note.IsIntruder())
            {
                ThrowToGarbage(note);
            }
            else if (CanFail(note))
            {
                Fail(note);
            }
        }

        private void ThrowToGarbage(IKanjiNote note)
        {
            _data.SetValue(new EmptyNote());
            
            MelreRoEvents.Instance.NotifySuccess(note, transform.gameObject.GetComponent<RectTransform>().position);
            _events.NotifySuccess();
        }

        private void Fail(IKanjiNote kanjiNote)
        {
            _gameLife.LooseOne();
            
            MelreRoEvents.Instance.NotifyFail();
            _events.NotifyFail();
        }

        /// <summary>
        /// Discarding a non-intruder is penalised unless one of two exceptions holds.
        /// </summary>
        private bool CanFail(IKanjiNote kanjiNote)
        {
            // Stacked notes never cost a life when discarded.
            if (kanjiNote is StackedKanjiNote)
            {
                return false;
            }

            // Once the clue is shown and every intruder is found, for example 5/5, further wrong
            // discards are ignored instead of penalised.
            if (_config.CanDisplayIntruderClue(_step.Value) && GetComponentInParent<IntrudersCounter>().FoundAllIntruders() )
            {
                return false;
            }

            return true;
        }

    }
}
