/*
 * Plays a take sound when the dragged note becomes non-null and a drop sound when it becomes null,
 * listening only while the component is enabled.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo.Views
{
    [RequireComponent(typeof(AudioSource))]
    public class TakeDropNoteSoundHandler : MonoBehaviour
    {
        [SerializeField] private KanjiNoteReactiveVariable _draggedNote;

        [SerializeField] private GameSound _takeSound;

        [SerializeField] private GameSound _dropSound;

        private AudioSource _source;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            // Disposes the subscription holder when the GameObject is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // The current value is skipped, so enabling plays nothing and only later changes
            // trigger a sound.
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
            _source.PlayGameSound(isTake ? _takeSound : _dropSound, true);
        }
    }
}
