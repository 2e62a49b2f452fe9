/*
 * Fills the answer buttons of a multiple-choice dialogue after its text is typed. When the typer
 * starts, all answer containers are hidden unless the game text is the one recorded at the
 * previous full typing. 200 ms after the full text is typed, the buttons are filled only if the
 * current text is the dialogue's last one, and the text is then recorded. The filled answers are
 * published through OnAnswersDisplayed.
 */
using System;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    internal sealed class DialogueMultipleAnswersView : MonoBehaviour {
        /// <summary>
        /// Milliseconds between the typer reporting the full text and the answers being shown.
        /// </summary>
        private const int DelayMSBeforeShowingAnswer = 200;

        [SerializeField] private TextTyper _dialogueTyper;
        [SerializeField] private AnswerType _multipleChoiceType;
        [SerializeField] private DialogueAnswerDataContainer[] _answerDataContainers;

        public IObservable<DialogueAnswer[]> OnAnswersDisplayed => _onAnswersDisplayed;

        private readonly Subject<DialogueAnswer[]> _onAnswersDisplayed = new Subject<DialogueAnswer[]>();
        private DialogueDataContainer _dialogueData;
        /// <summary>
        /// Game text recorded at the last full typing; retyping that same text keeps the answers
        /// already shown.
        /// </summary>
        private GameText _previousText;
        private GameTextDataContainer _gameTextData;


        private void Awake() {
            _dialogueData = GetComponentInParent<DialogueDataContainer>();
            _gameTextData = GetComponentInParent<GameTextDataContainer>();

            _dialogueTyper.OnStartTyping
                          .Subscribe(_ => {
                                         if(_gameTextData.Value != _previousText) {
                                             HideAllAnswerButtons();
                                         }
                                     })
                          .AddTo(gameObject);

            _dialogueTyper.OnFullTextTyped.Delay(TimeSpan.FromMilliseconds(DelayMSBeforeShowingAnswer))
                          .Subscribe(_ => {
                                         GameText text = _gameTextData.Value;
                                         if(_dialogueData.IsCurrentTextLastForThisDialogue) {
                                             OnDialogueTyped();
                                         }
                                         _previousText = text;
                                     });

            HideAllAnswerButtons();
        }

        private void OnDialogueTyped() => InitButtonsView(_dialogueData.CurrentDialogue.Value);

        private void HideAllAnswerButtons() {
            foreach(DialogueAnswerDataContainer data in _answerDataContainers) {
                data.gameObject.SetActive(false);
            }
        }

        private void InitButtonsView(DialogueNodeData dialogue) {
            // A dialogue with any other answer type, or no dialogue, leaves the buttons as they
            // are.
            if(dialogue == null || dialogue.AnswerType != _multipleChoiceType) {
                return;
            }

            DialogueAnswer[] answers = dialogue.GetAnswers();

            if(answers == null) {
                return;
            }

            var i = 0;
            // Answer i goes into container i, so the array order decides which button shows which
            // answer.
            foreach(DialogueAnswer answer in answers) {
                SetAnswer(i, answer);
                i++;
            }
            _onAnswersDisplayed.OnNext(answers);
        }

        private void SetAnswer(int index, DialogueAnswer answer) {
            _answerDataContainers[index].gameObject.SetActive(true);
            _answerDataContainers[index].SetValue(answer, false);
        }
    }
}
