/*
 * Types each game text from the nearest parent GameTextDataContainer through the sibling
 * TextTyper, using the DialogueDataContainer to pick the start delay and flags.
 */
using System;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

namespace Dialogue.Views
{
    [RequireComponent(typeof(TextTyper))]
    public class DialogueTextView : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Wait for animation for instance")]
        private float _delaySecForFirstText;
        private TextTyper _typer;
        private DialogueDataContainer _data;

        private void Awake()
        {
            this._typer = this.GetComponent<TextTyper>();
            this._data = this.GetComponentInParent<DialogueDataContainer>();
        }

        private void Start()
        {
            this.GetComponentInParent<GameTextDataContainer>().Property.Subscribe(this.OnGameTextChanged).AddTo(this.gameObject);
        }

        private void OnGameTextChanged(GameText text)
        {
            // Content is cleared before the null check, so a null text leaves the typer empty.
            this._typer.ResetContent();

            if (text == null)
            {
                return;
            }

            // Only the first text of a series waits: with _delaySecForFirstText at 0.5, the first
            // text starts after 0.5 seconds and later ones start at once.
            var d = this._data.IsFirstTextFromDialoguesSerie ? this._delaySecForFirstText : 0f;
            this._typer.Type((string)text, this._data.IsPreviousText, this._data.IsPreviousText, 1f, d);
        }
    }
}
