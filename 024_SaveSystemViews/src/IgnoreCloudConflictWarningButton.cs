/*
 * Button that tells the cloud save data to ignore its current conflict. Like the cloud transfer
 * buttons, it is interactable only while neither a download nor an upload is running, through a
 * subscription made in OnEnable and disposed in OnDisable.
 */
using UITools;
using UniRx;
using UnityEngine;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace SaveSystem.Views
{
    public class IgnoreCloudConflictWarningButton : BasicButton
    {
        [SerializeField] private BaseCloudSaveData _cloudSaveData;

        private readonly SerialDisposable _interactableDisposable = new SerialDisposable();

        private void Awake() => _interactableDisposable.AddTo(gameObject);

        private void OnEnable()
        {
            _interactableDisposable.Disposable = _cloudSaveData.IsDownloading
                .CombineLatest(_cloudSaveData.IsUploading, (i, u) => !i && !u)
                .Subscribe(Enable);
        }
        
        private void OnDisable() => _interactableDisposable.Disposable?.Dispose();

        protected override void ClickAction() => _cloudSaveData.IgnoreConflict();
    }
}
