/*
 * Shakes the parent ShakingAnimator each time the dialogue reports a wrong answer, listening only
 * while this component is enabled.
 */
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace Dialogue.Views
{
    internal sealed class ScreenShakerOnDialogueWrongAnswer : MonoBehaviour
    {
        private ShakingAnimator _shaker;
        /// <summary>
        /// Holds the current answer subscription; assigning a new one in OnEnable disposes the
        /// previous one.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            this._disposable.AddTo(this.gameObject);
            this._shaker = this.GetComponentInParent<ShakingAnimator>();
        }

        private void OnEnable()
        {
            // Item2 of each answer event carries its status.
            this._disposable.Disposable = this.GetComponentInParent<DialogueDataContainer>().OnDialogueAnswer.Where(a => a.Item2 == DialogueAnswerStatus.Wrong).Subscribe(_ => this._shaker.Animate());
        }

        private void OnDisable()
        {
            this._disposable.Disposable?.Dispose();
        }
    }
}
