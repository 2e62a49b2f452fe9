/*
 * Pushes every value of the shared dragged-note reactive variable into the model container,
 * subscribing in Start and disposing the subscription when this game object is destroyed.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo
{
    public class DraggedNoteDataSetter : MonoBehaviour
    {
        [SerializeField]
        private ModelContainer _container;

        [SerializeField]
        private KanjiNoteReactiveVariable _draggedNote;

        private void Start()
        {
            _draggedNote.Property.Subscribe(OnDraggedNoteChanged).AddTo(gameObject);
        }

        private void OnDraggedNoteChanged(IKanjiNote kanjiNote)
        {
            _container.SetValue(kanjiNote, false);
        }
    }
}
