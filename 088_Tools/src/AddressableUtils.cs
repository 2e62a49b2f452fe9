/*
 * Turns an asset path into a short key and declares a serializable asset reference type restricted
 * to audio clips.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Tools
{
    public static class AddressableUtils
    {
        public static string GetShortKeyFromPath(this string assetPath)
        {
            assetPath = assetPath.Replace("\\", "/");
            
            // Backslashes become slashes first so Windows paths match, then every "Assets/"
            // occurrence is removed, not only a leading one.
            return FileUtils.RemoveFileExtension(assetPath.Replace("Assets/", ""));
        }
    }
    
    [System.Serializable]
    public class AssetReferenceAudio : AssetReferenceT<AudioClip>
    {
        public AssetReferenceAudio(string guid) : base(guid) { }
    }
}
