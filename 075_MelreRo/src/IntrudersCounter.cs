/*
 * Tracks how many intruders the player has found among the current generated notes. Each new note
 * array resets the found count to zero and recounts the total intruders. Each success event whose
 * note is an intruder adds one to the found count.
 */
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo
{
    public class IntrudersCounter : MonoBehaviour
    {
        private readonly ReactiveProperty<int> _currentIntruders = new ReactiveProperty<int>();

        public IReadOnlyReactiveProperty<int> CurrentIntruders => _currentIntruders;

        public int TotalIntruders { get; private set; }

        #region Unity Methods

        private void Start()
        {
            // ThrottleFrame(1) waits for a quiet frame, so several changes within one frame yield
            // a single recount using the last array.
            GetComponentInParent<KanjiNotesDataContainer>().Property.ThrottleFrame(1)
                .Subscribe(OnKanjiNotesGenerated)
                .AddTo(gameObject);

            MelreRoEvents.Instance.OnSuccess
                .Subscribe(s=>OnSuccess(s.Item1))
                .AddTo(gameObject);
        }

        #endregion
        private void OnKanjiNotesGenerated(IKanjiNote[] kanjiNotes)
        {
            if (kanjiNotes.IsNullOrEmpty())
            {
                TotalIntruders = 0;
                // Forcing the notification lets listeners see the reset even when the count was
                // already 0.
                _currentIntruders.SetValueAndForceNotify(0);
                return;
            }

            TotalIntruders = kanjiNotes.Count(n => n.IsIntruder());
            _currentIntruders.SetValueAndForceNotify(0);
        }
        private void OnSuccess(IKanjiNote kanjiNote)
        {
            if (kanjiNote.IsIntruder())
            {
                _currentIntruders.Value += 1;
            }
        }

        public bool FoundAllIntruders()
        {
            return _currentIntruders.Value == TotalIntruders;
        }
    }
}
