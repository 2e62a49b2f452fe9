/*
 * Gives Addressables a serializable asset reference that accepts only Font assets, built from a
 * GUID.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Fonts
{
    [System.Serializable]
    public class AssetReferenceFont : AssetReferenceT<Font>
    {
        public AssetReferenceFont(string guid) : base(guid)
        {
        }
    }
}
