/*
 * Groups skin elements by body-element category in two lazily built maps. The first map holds the
 * skins the player can pick: the default skins plus unlockable skins added at runtime. The second
 * map holds every skin, default and unlockable. The category comes from the categories asset, and
 * a skin whose body element is in no category goes into a side list and into neither map. Init
 * clears and refills both maps, and every method that reads them first calls InitIfNeeded, which
 * runs Init while the available map is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Available Skins Runtime")]
    public class AvailableSkinsRuntimeData : ScriptableObject
    {
        [SerializeField] private SkinCollectionDataHolder _defaultSkins = default;
        [SerializeField] private SkinCollectionDataHolder _unlockableSkins = default;
        [SerializeField] private SkinCollectionDataHolder _allSkinsCollection = default;
        [SerializeField] private BodyElementsCategories _categories = default;

        /// <summary>
        /// Reads the serialized default collection directly, so it needs no Init. It matches by
        /// reference here and by key in the overload below.
        /// </summary>
        public bool IsDefaultSkin(SkinElementData elementData)
        {
            return _defaultSkins.Value.Contains(elementData);
        }

        public bool IsDefaultSkin(string key)
        {
            return _defaultSkins.Value.Any(s => s.Key == key);
        }

        public List<SkinElementData> GetAvailableSkins(BodyElementsCategory category)
        {
            InitIfNeeded();
            // Returns null, not an empty list, when no available skin has this category.
            if (_availableSkinsDict.TryGetValue(category, out var list))
                return list;
            return null;
        }

        public List<SkinElementData> GetAllSkins(BodyElementsCategory category)
        {
            InitIfNeeded();
            // The indexer throws KeyNotFoundException when neither the default nor the unlockable
            // skins have this category, unlike GetAvailableSkins.
            return _allSkinsDict[category];
        }

        /// <summary>
        /// Returns the map's own list, so a caller that changes it changes the map. Example: for a
        /// skin whose body element is in no category, the result is a new one-item list holding
        /// just that skin.
        /// </summary>
        public List<SkinElementData> GetSkinsFromSameCategory(SkinElementData bodyElement, bool fromAvailableOnly)
        {
            var category = _categories.GetCategory(bodyElement.BodyElement);
            if (category == null)
            {
                var defaultList = new List<SkinElementData>();
                defaultList.Add(bodyElement);
                return defaultList;
            }
            // Builds the maps if needed. A category with no skin in the chosen map yields the
            // skin alone.
            InitIfNeeded();
            var dict = fromAvailableOnly ? _availableSkinsDict : _allSkinsDict;
            if (dict.TryGetValue(category, out var list))
                return list;
            return new List<SkinElementData> { bodyElement };
        }

        public SkinElementData GetSkin(string key)
        {
            InitIfNeeded();
            // Searches the serialized collection of all skins by key and returns null for an
            // unknown key. Callers keep that null as a part with no skin.
            return _allSkinsCollection.Value.FirstOrDefault(s => s.Key == key);
        }

        /// <summary>
        /// Rebuilds both maps from scratch: default skins go into both, and unlockable skins go
        /// only into the all-skins map. Skins added earlier through AddUnlockableSkin are dropped
        /// by this clear.
        /// </summary>
        public void Init()
        {
            _availableSkinsDict.Clear();
            _allSkinsDict.Clear();
            foreach (var skin in _defaultSkins.Value)
            {
                // AddToAvailableList returns the category it found, so the lookup is not repeated
                // for the all-skins map.
                var category = AddToAvailableList(skin);
                AddToAllSkinList(skin, category);
            }

            foreach (var skin in _unlockableSkins.Value)
            {
                var category = _categories.GetCategory(skin.BodyElement);
                AddToAllSkinList(skin, category);
            }
        }

        private void InitIfNeeded()
        {
            // A non-empty available map is taken to mean Init has run.
            if (_availableSkinsDict.Count > 0)
                return;
            Init();
        }

        private readonly Dictionary<BodyElementsCategory, List<SkinElementData>> _availableSkinsDict = new();
        private readonly List<SkinElementData> _otherSkins = new();
        private readonly Dictionary<BodyElementsCategory, List<SkinElementData>> _allSkinsDict = new();

        public void AddUnlockableSkin(string unlockableSkinKey)
        {
            // Building the maps first keeps a later lazy Init from clearing the skin added here. A
            // key not in the unlockable collection is ignored.
            InitIfNeeded();
            var skinElement = _unlockableSkins.Value.FirstOrDefault(s => s.Key == unlockableSkinKey);
            if (skinElement == null)
                return;
            AddToAvailableList(skinElement);
        }

        /// <summary>
        /// Returns null for a skin whose body element has no category, after putting that skin in
        /// the side list.
        /// </summary>
        public BodyElementsCategory AddToAvailableList(SkinElementData skin)
        {
            var category = _categories.GetCategory(skin.BodyElement);
            if (category == null)
            {
                _otherSkins.Add(skin);
                return category;
            }
            
            if (!_availableSkinsDict.ContainsKey(category))
            {
                _availableSkinsDict[category] = new List<SkinElementData>();
            }
            
            _availableSkinsDict[category].Add(skin);
            
            return category;
        }
        
        /// <summary>
        /// Ignores uncategorised skins and never adds the same skin twice to a category's list.
        /// </summary>
        private void AddToAllSkinList(SkinElementData skin, BodyElementsCategory category)
        {
            if (category == null)
                return;
            if (!_allSkinsDict.ContainsKey(category))
            {
                _allSkinsDict[category] = new List<SkinElementData>();
            }

            if (!_allSkinsDict[category].Contains(skin))
            {
                _allSkinsDict[category].Add(skin);
            }
        }
    }
}
