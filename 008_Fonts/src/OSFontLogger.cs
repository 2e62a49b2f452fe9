/*
 * Reports each font entry that the sibling OSFontsLoader failed to load as an analytics event
 * labelled with the entry and the device. It subscribes in Awake and unsubscribes in OnDestroy. If
 * analytics is not ready when a failure arrives, a coroutine polls every frame until it is, waits
 * three more frames, then logs.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Fonts
{
    [RequireComponent(typeof(OSFontsLoader))]
    internal sealed class OSFontLogger : MonoBehaviour
    {
        private const string EventName = "OSFontFailed";

        private OSFontsLoader _fontLoader = null;

        private void Awake()
        {
            _fontLoader = GetComponent<OSFontsLoader>();
            // The loader waits one frame before loading, so this subscription made in Awake is in
            // place before any failure is raised.
            _fontLoader.OnFontLoadFailedEvent += OnFontFailed;
        }

        private void OnDestroy()
        {
            _fontLoader.OnFontLoadFailedEvent -= OnFontFailed;
        }

        private void OnFontFailed(FontData font)
        {
            LogFailedLoadEventWhenPossible(font);
        }

        private void LogFailedLoadEventWhenPossible(FontData fontData)
        {
            if (Analytics.AnalyticsManager.Instance.IsInitAndPlatformRunning)
            {
                LogFailedLoadEvent(fontData);
                return;
            }

            StartCoroutine(LogWhenAnalyticsReady(fontData));
        }

        private IEnumerator LogWhenAnalyticsReady(FontData fontData)
        {
            while (!Analytics.AnalyticsManager.Instance.IsInitAndPlatformRunning)
            {
                yield return null;
            }

            yield return null;
            yield return null;
            yield return null;

            LogFailedLoadEvent(fontData);
        }

        private void LogFailedLoadEvent(FontData fontData)
        {
            // For an asset named "Hindi" the label is "Hindi_" + operating system + "_" + device
            // model.
            string fontFailName = fontData.name + "_" + GetOSName();
            Analytics.AnalyticsManager.CurrentPlatform.LogEvent(EventName, fontFailName);
        }

        private string GetOSName()
        {
            string operatingSystem = SystemInfo.operatingSystem;
            string deviceModel;
            // Any exception reading the model yields "unknown", so the event is still sent.
            try
            {
                deviceModel = SystemInfo.deviceModel;
            }
            catch (Exception)
            {
                deviceModel = "unknown";
            }

            return operatingSystem + "_" + deviceModel;
        }
    }
}
