/*
 * Shows or hides the note's visuals to match the note in the closest model. An EmptyNote hides all
 * content. Any other note shows the content plus one stacked-layer object for each note beyond the
 * first. The array needs at least count−1 entries.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo.Views
{
    public class KanjiNoteViewSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject _noteContent;
        [SerializeField] private GameObject[] _stackedNotes;
        
        private void Start()
        {
            this.ListenClosestModel<IKanjiNote>()
                .Where(note => note != null)
                .Subscribe(OnKanjiNoteChanged)
                .AddTo(gameObject);
        }

        private void OnKanjiNoteChanged(IKanjiNote kanjiNote)
        {
            if (kanjiNote is EmptyNote)
            {
                _noteContent.SetActive(false);
                
                return;
            }
            
            _noteContent.SetActive(true);
            
            // Everything is switched off first, so a smaller stack also hides the layers it no
            // longer uses.
            _stackedNotes.ForEach(o => o.SetActive(false));
            
            var numberOfNotes = kanjiNote.GetNumberOfNotes();
            
            // Example: 3 notes activate _stackedNotes[0] and [1]. A single note activates none.
            for (var i = 0; i < numberOfNotes - 1; i++)
            {
                _stackedNotes[i].SetActive(true);
            }
        }
    }
}
