/*
 * Makes a note both draggable and clickable. Beginning a drag publishes the note from the parent
 * ModelContainer into the shared dragged-note variable and hides this note. Ending the drag, or
 * disabling mid-drag, restores it and clears that variable. A single click selects or deselects
 * the note, or asks the parent KanjiNoteDropHandler to match the already selected note onto this
 * one. A quick second click, when the DoubleClickGarbage option is on, sends the note to the
 * KanjiNoteGarbageThrower instead.
 */
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelreRo.Views
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(KanjiNoteGarbageThrower))]
    internal sealed class KanjiNoteDragHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
    {
        [SerializeField] private KanjiNoteReactiveVariable _draggedKanjiNote;
        [SerializeField] private SelectedKanjiNoteVariable _selectedNote;
        
        /// <summary>
        /// The threshold is in seconds and is compared against differences of Time.time.
        /// </summary>
        [SerializeField] private float _doubleClickThreshold = 0.5f;
        
        private KanjiNoteGarbageThrower _garbageThrower;
        private ModelContainer _modelContainer;

        private CanvasGroup _canvasGroup;
        private bool _isDragging;
        private float _lastClickTime;
        private KanjiNoteDropHandler _dropHandler;

        private void Awake()
        {
            _modelContainer = GetComponentInParent<ModelContainer>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _garbageThrower = GetComponent<KanjiNoteGarbageThrower>();
            _dropHandler = GetComponentInParent<KanjiNoteDropHandler>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _draggedKanjiNote.SetValue(_modelContainer.GetValue<IKanjiNote>());
            
            // Alpha 0 hides the source note while other views react to the dragged-note variable.
            _canvasGroup.alpha = 0f;

            _isDragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        private void OnDisable()
        {
            // Without this, disabling the note mid-drag would leave it invisible and the
            // dragged-note variable still set.
            if (_isDragging)
            {
                EndDragProcess();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            EndDragProcess();
        }
        
        private void EndDragProcess()
        {
            _canvasGroup.alpha = 1f;
            _draggedKanjiNote.SetValue(null);
            
            _isDragging = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Example: a click at t=10 stores 10, and a click at 10.3 gives 0.3 ≤ 0.5, so the note
            // is thrown away.
            if (Time.time - _lastClickTime <= _doubleClickThreshold && MelreRoOptions.Instance.DoubleClickGarbage.Value)
            {
                _garbageThrower.Trigger(gameObject);
                // Resetting to 0 makes a third quick click count as a fresh single click instead
                // of another double click.
                _lastClickTime = 0;
                
                // The first click of the pair already ran ManageNoteSelection and may have
                // selected this note, so the selection is cleared here.
                _selectedNote.SetValue(null, null);
            }
            else
            {
                ManageNoteSelection();
                _lastClickTime = Time.time;
            }
        }

        /// <summary>
        /// Makes three choices: with no selection, select this note; clicking the selected note
        /// again deselects it; otherwise the selected note is matched onto this note's slot. In
        /// every case except the first, the selection ends up cleared.
        /// </summary>
        private void ManageNoteSelection()
        {
            var note = _modelContainer.GetValue<IKanjiNote>();
            
            if (note == null)
            {
                return;
            }
            
            if (_selectedNote.Value == null)
            {
                _selectedNote.SetValue(note, _modelContainer);
                return;
            }

            if (_selectedNote.Value == note)
            {
                _selectedNote.SetValue(null, null);
                return;
            }
            
            if (note is StackedKanjiNote stackedKanjiNote && stackedKanjiNote.Countains(note))
            {
                _selectedNote.SetValue(null, null);
                return;
            }

            // The selected note and its origin model play the dragged role, and this note's slot
            // is the target.
            _dropHandler.HandleNoteMatching(_selectedNote.Value, _selectedNote.OriginModel);
            _selectedNote.SetValue(null, null);
        }
    }
}
