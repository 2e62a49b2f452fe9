/*
 * Static collection of skin elements with lookups that filter it by body element or body category,
 * or find one entry by key. The filters return new arrays, and the key lookup returns null when
 * nothing matches.
 */
using System.Linq;
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName ="Scriptables/Skin/Skin collection")]
    public class SkinCollectionDataHolder : StaticDataHolder<SkinElementData[]>
    {
        public SkinElementData[] GetSkinElements(BodyElement bodyElement)
        {
            return Value.Where(s => s.BodyElement == bodyElement).ToArray();
        }
        
        public SkinElementData[] GetSkinElements(BodyElementsCategory category)
        {
            return Value.Where(s => category.Contains(s.BodyElement)).ToArray();
        }

        public SkinElementData GetSkinElement(string key)
        {
            return Value.FirstOrDefault((s) => s.Key == key);
        }
    }
}
