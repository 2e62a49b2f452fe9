/*
 * Button that discards the currently selected note. An intruder is replaced in its origin model by
 * an EmptyNote and raises success events at the button's position. Any other note costs a life and
 * raises fail events. The selection is cleared either way, and a click with nothing selected does
 * nothing.
 */
using Minigames;
using MelreRo;
using Tools;
using UITools;
using UnityEngine;

namespace MelreRo.Views
{
    internal sealed class KanjiNoteGarbageButton : BasicButton
    {
        [SerializeField] private SelectedKanjiNoteVariable _selectedNote;
        
        [SerializeField] private GameLife _gameLife;
        [SerializeField] private MinigameEvents _events;
        
        protected override void ClickAction()
        {
            if (_selectedNote.Value == null)
            {
                return;
            }
            
            TryToPutInGarbage();
        }

        private void TryToPutInGarbage()
        {
            var note = _selectedNote.Value;

            if (note.IsIntruder())
            {
                // OriginModel is the container recorded when the note was selected, so the note is
                // removed from its own slot, not from the button.
                ThrowToGarbage(note, _selectedNote.OriginModel);
            }
            else
            {
                Fail();
            }
        }

        private void ThrowToGarbage(IKanjiNote note, ModelContainer modelContainer)
        {
            modelContainer.SetValue(new EmptyNote());
            
            MelreRoEvents.Instance.NotifySuccess(note, transform.gameObject.GetComponent<RectTransform>().position);
            _events.NotifySuccess();
            
            _selectedNote.SetValue(null, null);
        }

        private void Fail()
        {
            _gameLife.LooseOne();
            
            MelreRoEvents.Instance.NotifyFail();
            _events.NotifyFail();
            
            _selectedNote.SetValue(null, null);
        }
    }
}
