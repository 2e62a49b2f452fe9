using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo
{
    /// <summary>
    /// Counts the successes of the round under a KanjiNotesDataContainer and moves to the next step
    /// once every note is matched or binned.
    /// </summary>
    public class NextStepValidator : MonoBehaviour
    {
        [SerializeField] private IntReactiveVariable _step;

        public int SuccessNeeded { get; private set; }

        public int CurrentSuccess { get; private set; }

        private void Start()
        {
            GetComponentInParent<KanjiNotesDataContainer>().Property
                .Subscribe(OnKanjiNotesGenerated)
                .AddTo(gameObject);

            MelreRoEvents.Instance.OnSuccess
                .Subscribe(_ => OnSuccess())
                .AddTo(gameObject);
        }

        private void OnKanjiNotesGenerated(IKanjiNote[] kanjiNotes)
        {
            // One success per note joined to another of its word, one per intruder binned.
            SuccessNeeded = kanjiNotes.IsNullOrEmpty()
                ? 0
                : kanjiNotes.Length - kanjiNotes.Where(n => !n.IsIntruder()).Select(n => n.Key).Distinct().Count();
            CurrentSuccess = 0;
        }

        private void OnSuccess()
        {
            CurrentSuccess++;
            if (SuccessNeeded > 0 && CurrentSuccess == SuccessNeeded)
            {
                _step.SetValue(_step.Value + 1);
            }
        }
    }
}
