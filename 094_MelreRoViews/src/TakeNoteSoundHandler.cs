/*
 * Plays the take sound when the shared dragged-note variable becomes non-null, which happens when
 * a drag begins. Clearing it at drag end is silent. The subscription is renewed on every enable
 * and disposed on disable.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo.Views
{
    [RequireComponent(typeof(AudioSource))]
    internal sealed class TakeNoteSoundHandler : MonoBehaviour
    {
        [SerializeField] private KanjiNoteReactiveVariable _draggedNote;
        [SerializeField] private GameSound _takeSound;
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private AudioSource _source;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _draggedNote.Property
                .SkipLatestValueOnSubscribe()
                .Subscribe(n => PlaySound(n != null));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        
        private void PlaySound(bool isTake)
        {
            if (!isTake)
            {
                return;
            }
            
            _source.PlayGameSound(_takeSound);
        }
    }
}
