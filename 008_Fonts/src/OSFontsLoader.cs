using System;
using System.Collections;
using System.Threading.Tasks;
using TMPro;
using UniRx;
using UnityEngine;

namespace Fonts
{
    public class OSFontsLoader : MonoBehaviour
    {
        public delegate void FontDelegate(FontData font);

        [SerializeField] private bool      _loadOnAwake = true;
        [SerializeField] private FontData[] _fonts;
        [SerializeField] private TMP_FontAsset _gameFont;

        /// <summary>
        /// Static, so the flag is shared by every loader and outlives scene changes.
        /// </summary>
        private static readonly ReactiveProperty<bool> _fontLoaded = new ReactiveProperty<bool>();
        public static IReadOnlyReactiveProperty<bool> FontLoaded => _fontLoaded;


        public event FontDelegate OnFontLoadFailedEvent;
        public event FontDelegate OnFontLoadSuccessEvent;

        private void Awake()
        {
            if (_loadOnAwake)
            {
                StartCoroutine(LoadFontsCoroutine());
            }
        }

        public IEnumerator LoadFontsCoroutine()
        {
            // Skips loading if the fonts were already marked loaded, so fallbacks are not appended
            // twice.
            if (_fontLoaded.Value)
            {
                yield break;
            }

            // One frame first: a load that ends at once would otherwise report before the other
            // components of the scene (OSFontLogger) are awake and listening.
            yield return null;
            Task task = LoadFonts();
            // Waits on the task from a coroutine; a faulted task also completes, so the flag is
            // still set to true.
            yield return new WaitUntil(() => task.IsCompleted);

            _fontLoaded.Value = true;
        }

        private async Task LoadFonts()
        {
            // Fonts load one after another, and each reports success or failure separately.
            foreach (FontData font in _fonts)
            {
                if (!(await font.Load(_gameFont)))
                {
                    OnFontLoadFailedEvent?.Invoke(font);
                }
                else
                {
                    OnFontLoadSuccessEvent?.Invoke(font);
                }
            }
        }
    }
}
