/*
 * Shows a back button driven by the parent DialogueHistoryHandler's first-text flag and picks its
 * icon: the previous icon on later texts, the exit image on the first text of an exitable
 * dialogue.
 */
using System;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Dialogue.Views
{
    public class GoToPreviousDialogueFromHistoryButtonView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _content;
        [Header("Optional (only if showForFirstDialogue is true)")]
        [SerializeField]
        private bool _showForFirstDialogue;
        [SerializeField]
        private GameObject _previousIconImageContainer;
        [SerializeField]
        private GameObject _exitDialogueImageContainer;
        private DialogueDataContainer _dialogueData;

        private void Awake()
        {
            this._dialogueData = this.GetComponentInParent<DialogueDataContainer>();

            // Each time the parent screen becomes visible, the content is hidden again.
            this.GetComponentInParent<UIScreenDisplayer>().Screen.IsVisible.Where(isVisible => isVisible).Subscribe(_ => this.Show(false, false)).AddTo(this.gameObject);
            // With _showForFirstDialogue false the button is hidden on the first text and shown
            // afterwards; with it true the button stays shown and only the icons change.
            this.GetComponentInParent<DialogueHistoryHandler>().IsFirstTextProperty.Subscribe(isFirst => this.Show(this._showForFirstDialogue || !isFirst, isFirst)).AddTo(this.gameObject);
            this.Show(false, false);
        }

        private void Show(bool show, bool isFirst)
        {
            this._content.SetActive(show);
            this._previousIconImageContainer?.SetActive(!isFirst);
            this._exitDialogueImageContainer?.SetActive(isFirst && this._dialogueData.IsCurrentDialogueExitable);
        }
    }
}
