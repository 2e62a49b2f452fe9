/*
 * Stores, as a saved set of skin keys, which skins carry a badge. AddBadge and MarkAsSeen change
 * the set only when needed and save right after each change. The reactive collection lets views
 * follow these changes.
 */
using System;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [Serializable]
    public class SerializableSkinBadgesSavedData
    {
        /// <summary>
        /// Keys that carry a badge, written from the reactive collection and read back into it.
        /// </summary>
        public string[] B;
    }
    
    [CreateAssetMenu(menuName = "Scriptables/Skin/Save/Badges")]
    public class SkinBadgesSavedDataHolder : JsonBasedSaveData<SerializableSkinBadgesSavedData>
    {
        private readonly ReactiveCollection<string> _badges = new ReactiveCollection<string>();
        
        public IReadOnlyReactiveCollection<string> Badges => _badges;

        public void MarkAsSeen(SkinElementData skinElement)
        {
            // Needs a non-null skin element; HasBadge is the only member here that accepts null.
            MarkAsSeen(skinElement.Key);
        }
        
        public void MarkAsSeen(string key)
        {
            // An unknown key returns early, so nothing is saved.
            if(!_badges.Contains(key))
                return;
            _badges.Remove(key);
            Save();
        }
        
        public void AddBadge(SkinElementData skinElement)
        {
            AddBadge(skinElement.Key);
        }
        
        public void AddBadge(string key)
        {
            if (_badges.Contains(key)) 
                return;
            _badges.Add(key);
            Save();
        }

        public bool HasBadge(SkinElementData skinElement)
        {
            return skinElement != null && _badges.Contains(skinElement.Key);
        }

        public override void Load(SerializableSkinBadgesSavedData data)
        {
            // Adds keys without a duplicate check and without saving, and keeps any keys already
            // held.
            if (data?.B == null) 
                return;
            foreach (var key in data.B)
            {
                _badges.Add(key);
            }
        }

        protected override SerializableSkinBadgesSavedData ToSerializableData()
        {
            return new SerializableSkinBadgesSavedData
            {
                B = _badges.ToArray()
            };
        }

        protected override void ClearContent()
        {
            _badges.Clear();
        }
    }
}
