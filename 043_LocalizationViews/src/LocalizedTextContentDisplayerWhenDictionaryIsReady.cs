/*
 * From Awake, a coroutine waits frame by frame until the LocalizationManager singleton exists and
 * then calls Show(true), so the content appears only once lookups are possible.
 */
using System.Collections;
using Tools;
using UITools;
using UnityEngine;

namespace Localization.Views
{
    internal sealed class LocalizedTextContentDisplayerWhenDictionaryIsReady : WidgetWithContent
    {
        private void Awake()
        {
            StartCoroutine(ShowWhenDictionaryIsReady());
        }

        private IEnumerator ShowWhenDictionaryIsReady()
        {
            yield return new WaitUntil(() => Singleton<LocalizationManager>.Instance != null);
            Show(true);
        }
    }
}
