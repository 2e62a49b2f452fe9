/*
 * Serializable wrapper holding the saved data of each skin element.
 */
using System;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [Serializable]
    public class SerializableSkinSavedData
    {
        public SerializableSkinElementSavedData[] Skins;
    }
}
