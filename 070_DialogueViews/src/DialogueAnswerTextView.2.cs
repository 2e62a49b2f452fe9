/*
 * Displays the answer text of the nearest parent DialogueAnswerDataContainer in the sibling
 * TMP_Text and republishes each string it sets through TextProperty.
 */
using System;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;
using TMPro;

namespace Dialogue.Views
{
    [RequireComponent(typeof(TMP_Text))]
    public class DialogueAnswerTextView : MonoBehaviour, ITextApplier
    {
        private readonly ReactiveProperty<string> _textProperty = new ReactiveProperty<string>();
        private TMP_Text _text;

        public IReadOnlyReactiveProperty<string> TextProperty => this._textProperty;

        private void Awake()
        {
            this._text = this.GetComponent<TMP_Text>();
        }

        private void Start()
        {
            // Null answers are skipped, so the last text stays on screen; the subscription ends
            // when the game object is destroyed.
            this.GetComponentInParent<DialogueAnswerDataContainer>().Property.Where(p => p != null).Subscribe(this.OnAnswerSet).AddTo(this.gameObject);
        }

        private void OnAnswerSet(DialogueAnswer answer)
        {
            var t = answer.GetGameText().ToString();
            this._text.text = t;
            // Forcing notification lets listeners react even when a new answer has the same text
            // as the previous one.
            this._textProperty.SetValueAndForceNotify(t);
        }
    }
}
