/*
 * Attaches one font as a fallback to a TextMesh Pro font asset. The font comes either from an
 * Addressables reference or from the first installed OS font path that contains one of the
 * configured name fragments. Load tries the reference first, then the names against a filtered
 * path list. Only if neither gives a font does it recurse into the fallback entries, passing the
 * same path list down. A found font becomes a dynamic TMP_FontAsset appended to the main asset's
 * fallback table.
 */
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace Fonts
{
    [CreateAssetMenu(menuName = "Scriptables/Font")]
    public class FontData : ScriptableObject
    {
        [SerializeField] private string[] _possibleNames;
        [SerializeField] private string[] _toExcludeList;
        [SerializeField] private FontData[] _fallbacks;

        [Header("Optional")] [SerializeField] private AssetReferenceFont _fontRefToLoad;

        /// <summary>
        /// The path list is shared down the fallback chain, so the OS scan and filtering run once
        /// per top-level call. Null means scan now.
        /// </summary>
        public async Task<bool> Load(TMP_FontAsset mainFont, string[] osFontsPaths = null)
        {
            // A serialized reference is non-null even when left empty in the inspector, so only
            // one that names an asset wins over the OS name search.
            if (_fontRefToLoad != null && _fontRefToLoad.RuntimeKeyIsValid())
            {
                await AddFontAsFallback(mainFont, _fontRefToLoad);
                return true;
            }

            if (osFontsPaths == null)
            {
                osFontsPaths = LoadOSFontPaths();
            }

            // Names are tried in order and the first one with any matching path wins, so earlier
            // names take priority over later ones.
            foreach (string possibleName in _possibleNames)
            {
                string matchPath = osFontsPaths.FirstOrDefault(path => { return IsPathOk(path, possibleName); });
                if (!string.IsNullOrEmpty(matchPath))
                {
                    AddFontAsFallback(mainFont, matchPath);
                    return true;
                }
            }

            // The result is true only when there is at least one fallback and each of them loads.
            // An entry that matched no name and has an empty fallback array returns false.
            bool allFallbacksAreSuccess = _fallbacks is {Length: > 0};
            foreach (FontData fallback in _fallbacks)
            {
                if (!(await fallback.Load(mainFont, osFontsPaths)))
                {
                    allFallbacksAreSuccess = false;
                }
            }

            return allFallbacksAreSuccess;
        }

        private string[] LoadOSFontPaths()
        {
            return Font.GetPathsToOSFonts().Where(path =>
            {
                path = path.ToLower();
                // The path is lowered first, so style words are excluded case-insensitively.
                // Exclude-list entries are compared as written, so only lowercase entries can
                // match.
                bool isPathOk = !(path.Contains("bold") || path.Contains("dashed") || path.Contains("italic"));
                if (_toExcludeList is {Length: > 0})
                {
                    isPathOk = isPathOk && !_toExcludeList.Any(element => path.Contains(element));
                }

                return isPathOk;
            }).ToArray();
        }

        private async Task AddFontAsFallback(TMP_FontAsset mainFont, AssetReferenceFont fontRef)
        {
            var handle = fontRef.LoadAssetAsync<Font>();
            await handle.Task;
            // Only a successful Addressables load adds a fallback.
            if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
            {
                AddFontAsFallback(mainFont, handle.Result);
            }
        }

        private void AddFontAsFallback(TMP_FontAsset mainFont, string fontPath)
        {
            Font font = new Font(fontPath);
            AddFontAsFallback(mainFont, font);
        }

        private void AddFontAsFallback(TMP_FontAsset mainFont, Font font)
        {
            TMP_FontAsset fallback = TMP_FontAsset.CreateFontAsset(font);
            // Each call appends a new asset, so loading the same FontData twice adds two fallback
            // entries.
            mainFont.fallbackFontAssetTable.Add(fallback);
        }

        private static bool IsPathOk(string fontPath, string fontName)
        {
            return fontPath.ToLower().Contains(fontName.ToLower());
        }
    }
}
