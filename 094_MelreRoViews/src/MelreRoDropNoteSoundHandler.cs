/*
 * Plays a sound for every global success event: the garbage sound when the note involved is an
 * intruder, and the drop sound otherwise. The subscription exists only while the component is
 * enabled.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo.Views
{
    [RequireComponent(typeof(AudioSource))]
    internal sealed class MelreRoDropNoteSoundHandler : MonoBehaviour
    {
        [SerializeField] private GameSound _garbageSuccess;
        [SerializeField] private GameSound _dropSound;
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private AudioSource _source;
        
        private void Awake()
        {
            _disposable.AddTo(gameObject);

            _source = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            _disposable.Disposable = MelreRoEvents.Instance.OnSuccess
                .Subscribe(s => PlaySound(s.Item1.IsIntruder()));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        
        private void PlaySound(bool isGarbage)
        {
            _source.PlayGameSound(isGarbage ? _garbageSuccess : _dropSound);
        }
    }
}
