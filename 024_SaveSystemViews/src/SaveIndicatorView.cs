/*
 * Flashes a save icon whenever a save entry that allows save feedback starts saving. The saving
 * flags of the filtered entries are merged into one boolean, and each time it is true a fade-in
 * and fade-out restarts and then hides the widget.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace SaveSystem.Views
{
    internal sealed class SaveIndicatorView : WidgetWithContent
    {
        private const float FadeDuration = 0.5f;

        [SerializeField] private Image _image;
        [SerializeField] private SaveDataList _saveList;

        /// <summary>
        /// The list and the filter are read when this getter runs, which happens once, in Start.
        /// The flags are combined into true if any one of them is true, so [false, true, false]
        /// gives true.
        /// </summary>
        private IReadOnlyReactiveProperty<bool> IsSaving => _saveList.Value
            .Where(s => s.CanDisplaySavefeedback())
            .Select(v => v.IsSaving)
            .CombineLatest()
            .Select(values => values.Any(v => v))
            .ToReadOnlyReactiveProperty();

        private void Start()
        {
            IsSaving.Subscribe(OnSaveStateChanged).AddTo(gameObject);
            // Starts fully transparent so that the first fade-in begins from invisible.
            _image.color = ColorUtils.Invisible;
        }

        private void OnSaveStateChanged(bool isSaving)
        {
            if (isSaving)
            {
                Show(true);
                // Stopping the previous run first keeps a new save from overlapping its fade with
                // one that is half finished.
                StopAllCoroutines();
                StartCoroutine(SaveAnimation());
            }
        }

        private IEnumerator SaveAnimation()
        {
            _image.DOFade(1f, FadeDuration);
            yield return new WaitForSeconds(FadeDuration);
            _image.DOFade(0f, FadeDuration);
            yield return new WaitForSeconds(FadeDuration);
            Show(false);
        }
    }
}
