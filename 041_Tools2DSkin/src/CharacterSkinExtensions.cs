using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    public static class CharacterSkinExtensions
    {
        /// <summary>
        /// Saves each part's key and color in list order. Loading looks the keys up again in the
        /// same order. Every part needs a skin here, or reading Key throws.
        /// </summary>
        public static SerializableSkinSavedData ToSerializableData(this CharacterSkin characterSkin)
        {
            var serializableSkinData = new SerializableSkinSavedData();
            var list = new List<SerializableSkinElementSavedData>();
            foreach (var skin in characterSkin.SkinElements)
            {
                var element = new SerializableSkinElementSavedData();
                element.Color = skin.GetColor();
                element.Key = skin.GetSkin().Key;
                list.Add(element);
            }

            serializableSkinData.Skins = list.ToArray();
            return serializableSkinData;
        }
    }
}
