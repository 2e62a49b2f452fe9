/*
 * Waits until the localization manager instance exists, checking once per frame from Awake, and
 * then calls Show(true) on this widget's content.
 */
using System.Collections;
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
            yield return new WaitUntil(() => LocalizationManager.Instance != null);
            Show(true);
        }
    }
}
