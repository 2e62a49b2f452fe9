/*
 * Button that answers the current multiple-choice dialogue with its correct answer. It hides
 * whenever the current dialogue emits, and reappears when the parent DialogueMultipleAnswersView
 * displays answers that include a Correct one.
 */
using System.Linq;
using Tools;
using UITools;
using UniRx;

namespace Dialogue.Views {
    internal sealed class DialogueMultipleAnswerCheatButton : BasicButton {
        private DialogueDataContainer _dialogueData;
        private DialogueAnswer _correctAnswer;

        //--------------------------------------------------------------------------------------------------------------

        private void Awake() => _dialogueData = GetComponentInParent<DialogueDataContainer>();

        protected override void Start() {
            base.Start();

            _dialogueData.CurrentDialogue
                         .Subscribe(_ => Show(false))
                         .AddTo(gameObject);

            GetComponentInParent<DialogueMultipleAnswersView>()
              .OnAnswersDisplayed
              .Subscribe(OnAnswersDisplayed)
              .AddTo(gameObject);
        }

        private void OnAnswersDisplayed(DialogueAnswer[] answers) {
            // A null or empty set, or one without any Correct answer, clears the stored answer and
            // hides the button.
            if(answers.IsNullOrEmpty() || !answers.Any(a => a.Status == DialogueAnswerStatus.Correct)) {
                _correctAnswer = null;
                Show(false);
                return;
            }

            // When several answers are Correct, the first one in array order is used.
            _correctAnswer = answers.FirstOrDefault(a => a.Status == DialogueAnswerStatus.Correct);
            Show(true);
        }

        private void Show(bool show) => gameObject.SetActive(show);

//--------------------------------------------------------------------------------------------------------------

        protected override void ClickAction() {
            // No click goes through while no correct answer is stored.
            if(_correctAnswer == null) {
                return;
            }

            _dialogueData.AnswerDialogue(_correctAnswer, _correctAnswer.Status, true);
        }
    }
}
