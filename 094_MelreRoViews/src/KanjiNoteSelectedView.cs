/*
 * Gives this Image the selected material while the shared selection is the same note as the one in
 * the closest model. The two sources are combined into one flag. true applies the material and
 * false removes it. OnDisable disposes the subscription and clears the material, so a re-enabled
 * object doesn't keep a stale highlight until the next emission.
 */
using MelreRo;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MelreRo.Views
{
    [RequireComponent(typeof(Image))]
    internal sealed class KanjiNoteSelectedView : MonoBehaviour
    {
        [SerializeField] private SelectedKanjiNoteVariable _selectedNote;

        [SerializeField] private Material _selectedMaterial;
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private Image _image;
        
        private void Awake()
        {
            _image = GetComponent<Image>();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // CombineLatest emits only after both sources have produced a value, and then again on
            // every change of either.
            _disposable.Disposable = Observable.CombineLatest(
                    _selectedNote.Property,
                    this.ListenClosestModel<IKanjiNote>(),
                    (note, model) => note != null && note == model
                )
                .Subscribe(OnDataChanged);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
            
            Unselect();
        }

        private void OnDataChanged(bool selected)
        {
            if (selected)
            {
                SelectEffect();
                
                return;
            }
            
            Unselect();
        }

        private void SelectEffect()
        {
            _image.material = _selectedMaterial;
        }

        private void Unselect()
        {
            // A null material makes the Image fall back to Unity's default UI material.
            _image.material = null;
        }
    }
}
