/*
 * Flashes an error image whenever a cloud download or upload fails: the widget is shown, the image
 * fades in and back out, and then the widget hides again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UITools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SaveSystem.Views
{
    internal sealed class CloudSaveErrorIndicatorView : WidgetWithContent
    {
        private const float FadeDuration = 1.25f;
        [SerializeField] private Image _image;
        [SerializeField] private BaseCloudSaveData _cloudSaveData;

        private void Start()
        {
            GetErrorObservable().Subscribe(_ => OnError()).AddTo(gameObject);
            // Starts hidden and fully transparent so the first fade-in begins from zero.
            _image.color = ColorUtils.Invisible;
            Show(false);
        }

        private IObservable<UniRx.Unit> GetErrorObservable()
        {
            return Observable.Merge(_cloudSaveData.OnDownloadErrorObservable.AsUnitObservable(), _cloudSaveData.OnUploadErrorObservable.AsUnitObservable());
        }

        private void OnError()
        {
            Show(true);
            // Restarts the sequence if an error arrives while an earlier one is still running.
            StopAllCoroutines();
            StartCoroutine(Animation());
        }


        /// <summary>
        /// Fades in over 1.25 s, waits, then fades out over 1.25 s, so the widget hides 2.5 s after
        /// the latest error.
        /// </summary>
        private IEnumerator Animation()
        {
            _image.DOFade(1f, FadeDuration);
            yield return new WaitForSeconds(FadeDuration);
            _image.DOFade(0f, FadeDuration);
            yield return new WaitForSeconds(FadeDuration);
            Show(false);
        }
    }
}
