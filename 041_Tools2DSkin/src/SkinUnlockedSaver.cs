/*
 * Keeps the saved set of unlocked skin element keys. Unlocking a new key notifies subscribers,
 * adds the element to the available-skins runtime data, adds a badge for it and, by default,
 * saves; repeated unlocks are ignored. Loading rebuilds the set and marks each saved key as
 * unlockable in the available skins, without events or badges. Saving writes the keys as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName ="Scriptables/Skin/Save/Skins unlocked")]
    public class SkinsUnlockedSavedDataHolder : JsonBasedSaveData<SerializableSkinsUnlockedSavedData>
    {
        private readonly Subject<SkinElementData> _onSkinElementUnlocked = new Subject<SkinElementData>();
        public IObservable<SkinElementData> OnSkinElementUnlocked => _onSkinElementUnlocked;
        [SerializeField]
        private SkinBadgesSavedDataHolder _badges = default;
        [SerializeField]
        private AvailableSkinsRuntimeData _availableSkins = default;

        /// <summary>
        /// Holds keys only; the set keeps each key once, so GetUnlockedSkinsCount counts distinct
        /// keys.
        /// </summary>
        private readonly HashSet<string> _unlockedSkins = new HashSet<string>();

        public void UnlockSkinElement(SkinElementData skinElement, bool save = true)
        {
            if (IsUnlocked(skinElement))
            {
                return;
            }

            _unlockedSkins.Add(skinElement.Key);
            _onSkinElementUnlocked.OnNext(skinElement);
            _availableSkins.AddToAvailableList(skinElement);
            _badges.AddBadge(skinElement.Key);
            // Passing false lets a caller unlock several elements and save once.
            if (save)
            {
                Save();
            }
        }

        public bool IsDefaultSkin(SkinElementData skinElement)
        {
            return _availableSkins.IsDefaultSkin(skinElement);
        }

        public bool IsDefaultSkin(string key)
        {
            return _availableSkins.IsDefaultSkin(key);
        }

        public bool IsUnlocked(SkinElementData skinElement)
        {
            return IsUnlocked(skinElement.Key);
        }

        public bool IsUnlocked(string skinElementKey)
        {
            return _unlockedSkins.Contains(skinElementKey);
        }

        public int GetUnlockedSkinsCount()
        {
            return _unlockedSkins.Count;
        }

        public override void Load(SerializableSkinsUnlockedSavedData data)
        {
            // Init runs before the null check, so the available skins are prepared even when
            // nothing has been saved.
            _availableSkins.Init();
            if (data.S == null)
            {
                return;
            }
            foreach (var unlockedSkin in data.S)
            {
               _unlockedSkins.Add(unlockedSkin);
               _availableSkins.AddUnlockableSkin(unlockedSkin);
            }
        }

        protected override SerializableSkinsUnlockedSavedData ToSerializableData()
        {
            return new SerializableSkinsUnlockedSavedData()
            {
                S = _unlockedSkins.Distinct().ToArray()
            };
        }

        protected override void ClearContent()
        {
            // Only the key set is cleared; the available skins and badges are left as they are.
            _unlockedSkins.Clear();
        }
    }
    [Serializable]
    public class SerializableSkinsUnlockedSavedData
    {
        public string[] S;
    }
}
