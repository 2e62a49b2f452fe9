/*
 * Plays the success sound on this object's AudioSource with the clearQueue flag set. It fires when
 * the step counter emits a value above 1, and only while the component is enabled.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(AudioSource))]
    internal sealed class MinigameStepSuccessSoundHandler : MonoBehaviour
    {
        [SerializeField]
        private GameSound _success;

        [SerializeField]
        private IntReactiveVariable _step;

        private AudioSource _source;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _disposable.AddTo(gameObject);
            _source = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            // The filter keeps step 1 silent: passing through steps 1, 2 and 3 plays the sound for
            // 2 and 3 only.
            _disposable.Disposable = _step.Property.Where(step => step > 1).Subscribe(_ => PlaySound());
        }

        private void OnDisable()
        {
            // Disposing here stops sounds while the component is disabled.
            _disposable.Disposable?.Dispose();
        }

        private void PlaySound()
        {
            _source.PlayGameSound(_success, clearQueue: true);
        }
    }
}
