/*
 * Resolves a note being placed onto this slot's ModelContainer, whether it comes from a
 * drag-and-drop or from a click selection. Dragged notes that are null or Garbage are ignored, and
 * so is dropping a note onto itself. An EmptyNote target swaps the two notes. A non-matching note
 * costs a life and raises fail events on both MelreRoEvents and the minigame events. A matching
 * note empties its origin, stacks with the target, and raises success events at this slot's
 * position.
 */
using Minigames;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelreRo.Views
{
    internal sealed class KanjiNoteDropHandler : MonoBehaviour, IDropHandler
    {
        [SerializeField] private GameLife _gameLife;
        [SerializeField] private MinigameEvents _events;
        
        private ModelContainer _data;

        private void Awake()
        {
            _data = GetComponentInParent<ModelContainer>();
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null)
            {
                return;
            }
            
            // The dragged object's parent container supplies both the note and the model that must
            // be updated if the note moves.
            var droppedNoteModelContainer = eventData.pointerDrag.GetComponentInParent<ModelContainer>();
            var droppedNote = droppedNoteModelContainer.GetValue<IKanjiNote>();

            HandleNoteMatching(droppedNote, droppedNoteModelContainer);
        }

        public void HandleNoteMatching(IKanjiNote draggedNote, ModelContainer draggedModel)
        {
            if (draggedNote is null || draggedNote is Garbage)
            {
                return;
            }
            
            var note = _data.GetValue<IKanjiNote>();

            if (note == draggedNote)
            {
                return;
            }
            
            if (note is EmptyNote)
            {
                // This is a swap: the origin receives the EmptyNote instance, so no new empty note
                // is created.
                _data.SetValue(draggedNote);
                draggedModel.SetValue(note);
                
                return;
            }

            // The check runs on the dragged note against the target, not the other way round.
            if (!draggedNote.IsMatching(note))
            {
                _gameLife.LooseOne();
                
                MelreRoEvents.Instance.NotifyFail();
                _events.NotifyFail();
                
                return;
            }
            
            draggedModel.SetValue(new EmptyNote());
            
            // A Garbage target stays Garbage, so a matching note dropped on it just disappears
            // from its origin.
            if (!(note is Garbage))
            {
                var stackedKanjiNote = new StackedKanjiNote(new[] { note, draggedNote });
            
                _data.SetValue(stackedKanjiNote);
            }
            
            // The slot's position is passed so success effects, such as the score popup, appear
            // over this slot.
            MelreRoEvents.Instance.NotifySuccess(draggedNote, transform.gameObject.GetComponent<RectTransform>().position);
            _events.NotifySuccess();
        }
    }
}
