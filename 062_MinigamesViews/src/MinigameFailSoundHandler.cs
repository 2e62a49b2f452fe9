/*
 * Each time the minigame events report a failure, plays the fail sound on this object's
 * AudioSource with the clearQueue flag set. It does this only while the component is enabled.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    [RequireComponent(typeof(AudioSource))]
    internal sealed class MinigameFailSoundHandler : MonoBehaviour
    {
        [SerializeField]
        private GameSound _fail;

        [SerializeField]
        private MinigameEvents _events;

        private AudioSource _source;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            // Bound to the GameObject so a subscription still open at destruction is released.
            _disposable.AddTo(gameObject);
            _source = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            _disposable.Disposable = _events.OnFail.Subscribe(_ => PlaySound());
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void PlaySound()
        {
            _source.PlayGameSound(_fail, clearQueue: true);
        }
    }
}
