using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    public static class CharacterSkinExtensions
    {
        /// <summary>
        /// Saves each part's key and color in list order. Loading looks the keys up again in the
        /// same order. A part with no skin is saved with no key, and loads again with no skin.
        /// </summary>
        public static SerializableSkinSavedData ToSerializableData(this CharacterSkin characterSkin)
        {
            var serializableSkinData = new SerializableSkinSavedData();
            var list = new List<SerializableSkinElementSavedData>();
            foreach (var skin in characterSkin.SkinElements)
            {
                var element = new SerializableSkinElementSavedData();
                element.Color = skin.GetColor();
                element.Key = skin.GetSkin()?.Key;
                list.Add(element);
            }

            serializableSkinData.Skins = list.ToArray();
            return serializableSkinData;
        }
    }
}
