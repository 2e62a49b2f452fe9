/*
 * Shows an activity icon while cloud data is uploading or downloading, and hides the widget when
 * neither is active.
 */
using System;
using UITools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SaveSystem.Views
{
    internal sealed class CloudSaveIndicatorView : WidgetWithContent
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _uploadSprite;
        [SerializeField] private Sprite _importSprite;
        [SerializeField] private BaseCloudSaveData _cloudSaveData;

        private Color _visibleColor;

        private void Start()
        {
            // Remembers the image's authored colour so it can be restored later, then starts the
            // image transparent.
            _visibleColor = _image.color;
            _image.color = ColorUtils.Invisible;
            // CombineLatest pairs the flags as (downloading, uploading), so they are swapped when
            // passed on; it emits only after both have produced a value.
            _cloudSaveData.IsDownloading.CombineLatest(_cloudSaveData.IsUploading, (i, u) => (i, u)).Subscribe(t => OnSaveStateChanged(t.Item2, t.Item1)).AddTo(gameObject);
        }

        private void OnSaveStateChanged(bool isUploading, bool isDownloading)
        {
            bool anyActive = isUploading || isDownloading;
            Show(anyActive);

            if (anyActive)
            {
                // If both are active at once, the upload sprite wins.
                _image.sprite = isUploading ? _uploadSprite : _importSprite;
                _image.color = _visibleColor;
            }
        }
    }
}
