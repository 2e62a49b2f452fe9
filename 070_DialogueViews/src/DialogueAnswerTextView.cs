/*
 * Shows the text of the answer held by the parent DialogueAnswerDataContainer in the attached
 * TMP_Text and republishes that same string through TextProperty.
 */
using System;
using TextTools;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    [RequireComponent(typeof(TMP_Text))]
    public class DialogueAnswerTextView : MonoBehaviour, ITextApplier {
        private readonly ReactiveProperty<string> _textProperty = new ReactiveProperty<string>();
        private TMP_Text _text;

        public IReadOnlyReactiveProperty<string> TextProperty => _textProperty;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() => _text = GetComponent<TMP_Text>();

        /// <summary>
        /// Null answers are filtered out, so clearing the container leaves the last text displayed.
        /// </summary>
        private void Start()
            => GetComponentInParent<DialogueAnswerDataContainer>()
              .Property
              .Where(p => p != null)
              .Subscribe(OnAnswerSet)
              .AddTo(gameObject);

        private void OnAnswerSet(DialogueAnswer answer) {
            string textToSet = answer.GetGameText().ToString();
            _text.text = textToSet;
            // Forced notification lets subscribers react even when a new answer has the same text
            // as the previous one.
            _textProperty.SetValueAndForceNotify(textToSet);
        }
    }
}
