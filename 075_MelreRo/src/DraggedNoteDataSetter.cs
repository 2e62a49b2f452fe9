/*
 * Copies each new value of the dragged-note reactive variable into the model container, and the
 * subscription lasts until this GameObject is destroyed.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace MelreRo
{
    public class DraggedNoteDataSetter : MonoBehaviour
    {
        [SerializeField] private ModelContainer _container;
        [SerializeField] private KanjiNoteReactiveVariable _draggedNote;

        private void Start()
        {
            _draggedNote.Property.Subscribe(OnDraggedNoteChanged).AddTo(gameObject);
        }
        private void OnDraggedNoteChanged(IKanjiNote kanjiNote)
        {
            _container.SetValue(kanjiNote);
        }
    }
}
