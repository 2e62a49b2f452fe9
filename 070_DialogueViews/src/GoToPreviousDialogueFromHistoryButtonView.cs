/*
 * Shows the back button's content and picks its icon from the parent DialogueHistoryHandler's
 * first-text flag. It hides the content each time the parent screen becomes visible.
 */
using UIFlow;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    public class GoToPreviousDialogueFromHistoryButtonView : MonoBehaviour {
        [SerializeField] private GameObject _content;

        [Header("Optional (only if showForFirstDialogue is true)")]
        [SerializeField] private bool _showForFirstDialogue;

        [SerializeField] private GameObject _previousIconImageContainer;
        [SerializeField] private GameObject _exitDialogueImageContainer;

        private DialogueDataContainer _dialogueData;

        private void Awake() {
            _dialogueData = GetComponentInParent<DialogueDataContainer>();

            GetComponentInParent<UIScreenDisplayer>()
                                         .Screen.IsVisible
                                         .Where(isVisible => isVisible)
                                         .Subscribe(_ => Show(false, false))
                                         .AddTo(gameObject);

            // The content is shown for any later text, and for the first text only when
            // _showForFirstDialogue is set. On the first text the back icon is swapped for the
            // exit one.
            GetComponentInParent<DialogueHistoryHandler>()
                .IsFirstTextProperty
                .Subscribe(isFirst => Show(_showForFirstDialogue || !isFirst, isFirst))
                .AddTo(gameObject);

            Show(false, false);
        }

        private void Show(bool show, bool isFirst) {
            _content.SetActive(show);
            _previousIconImageContainer?.SetActive(!isFirst);
            // The exit image also requires the current dialogue to be exitable, so a first text
            // that is not exitable shows neither icon.
            _exitDialogueImageContainer?.SetActive(isFirst && _dialogueData.IsCurrentDialogueExitable);
        }
    }
}
