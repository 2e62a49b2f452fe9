/*
 * Shakes the parent ShakingAnimator each time a Wrong answer comes from the parent
 * DialogueDataContainer, but only while this component is enabled.
 */
using UITools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace Dialogue.Views {
    internal sealed class ScreenShakerOnDialogueWrongAnswer : MonoBehaviour {
        private readonly SerialDisposable _disposable = new SerialDisposable();
        private ShakingAnimator _shaker;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() {
            _disposable.AddTo(gameObject);
            _shaker = GetComponentInParent<ShakingAnimator>();
        }

        /// <summary>
        /// Assigning to the SerialDisposable disposes any earlier subscription, and the AddTo in
        /// Awake disposes the last one when the game object is destroyed.
        /// </summary>
        private void OnEnable() =>
            _disposable.Disposable = GetComponentInParent<DialogueDataContainer>().OnDialogueAnswer
                       .Where(a => a.status == DialogueAnswerStatus.Wrong)
                       .Subscribe(_ => _shaker.Animate());

        private void OnDisable() => _disposable.Disposable?.Dispose();
    }
}
