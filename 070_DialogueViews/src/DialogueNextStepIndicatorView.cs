/*
 * Drives the next-step icon under the dialogue text. The icon is hidden when typing starts. After
 * each typed page it is shown or hidden, and given a next or cross sprite, based on the page, the
 * text position and whether the dialogue has answers.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Dialogue.Views {
    public class DialogueNextStepIndicatorView : MonoBehaviour {
        [SerializeField] private TextTyper _typer;
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _nextIcon;
        [SerializeField] private Sprite _crossIcon;

        private DialogueDataContainer _dialogueData;


        private void Awake() => _dialogueData = GetComponentInParent<DialogueDataContainer>();

        private void Start() {
            _typer.OnStartTyping
                  .Subscribe(_ => OnStartTyping())
                  .AddTo(gameObject);

            _typer.OnPageTyped
                  .Subscribe(_ => OnPageTyped())
                  .AddTo(gameObject);
        }

        private void OnStartTyping() => Show(false);

        private void OnPageTyped() {
            DialogueNodeData dialogue = _dialogueData.CurrentDialogue.Value;
            // With no current dialogue the icon stays hidden.
            if(dialogue == null) {
                Show(false);
                return;
            }

            RefreshView(_typer.IsLastPage, _dialogueData.IsCurrentTextLastForThisDialogue, dialogue.NAnswers > 0);
        }

        private void RefreshView(bool isLastPage, bool isLastText, bool hasAnswer) {
            // The icon is hidden only on the last page of the last text of a dialogue with
            // answers. For example, on the last page of the last text, 0 answers shows the cross,
            // while 2 answers hide the icon.
            bool hideIndicator = isLastPage && isLastText && hasAnswer;
            Show(!hideIndicator);
            _image.sprite = isLastPage && isLastText ? _crossIcon : _nextIcon;
        }

        /// <summary>
        /// Both the Image component and its game object are toggled.
        /// </summary>
        private void Show(bool show) {
            _image.enabled = show;
            _image.gameObject.SetActive(show);
        }
    }
}
