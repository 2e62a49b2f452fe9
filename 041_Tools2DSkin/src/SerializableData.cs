/*
 * Keeps the player's current CharacterSkin at runtime and ties it to a JSON save slot. Changes go
 * through SetSkin, ChangeSkin, SetRandomSkin or ResetToDefaultSkin, and each of these marks the
 * data dirty and may save at once. SaveSkinIfNeeded saves later, and only when something is dirty.
 * Saved data becomes a skin by looking up each key, in order, in the available-skins catalog, and
 * goes back through the skin's ToSerializableData. Choices made through ChangeSkin or
 * SetRandomSkin also clear that skin's badge.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [Serializable]
    public class SerializableSkinElementSavedData
    {
        public string Key;
        public Color Color;
        
        public SerializableSkinElementSavedData()
        {
            
        }
        
        public SerializableSkinElementSavedData(string key, Color color)
        {
            this.Key = key;
            this.Color = color;
        }
    }
    
    /// <summary>
    /// Holder of current skin on runtime. Here you can save it by calling SaveSkinIfNeeded().
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Skin/Save/Skin")]
    public class SkinSavedDataHolder : SaveSystem.JsonBasedSaveData<SerializableSkinSavedData>
    {
        [SerializeField] private AvailableSkinsRuntimeData _availableSkins = default;
        [SerializeField] private SkinBadgesSavedDataHolder _badges = default;
        [SerializeField] private SkinRandomizer _randomizer = default;
        /// <summary>
        /// Created once and only refilled, never replaced, so subscribers to Skin and its events
        /// stay attached.
        /// </summary>
        private readonly CharacterSkin _characterSkin = new CharacterSkin();
        private bool _isDirty;
        private readonly Subject<Unit> _dirtyObservable = new Subject<Unit>();
        private readonly Subject<CharacterSkin> _onSkinSavedObservable = new Subject<CharacterSkin>();
        protected override bool UseUnityJsonSerialization => true;
        public CharacterSkin Skin => _characterSkin;

        public IObservable<Unit> OnSkinChanged()
        {
            return _dirtyObservable;
        }
        
        public IObservable<CharacterSkin> OnSkinSavedObservable()
        {
            return _onSkinSavedObservable;
        }

        public void SetSkin(CharacterSkin skin, bool save)
        {
            // Copies the given skin's parts into the held skin rather than keeping the given
            // object.
            _characterSkin.From(skin);
            MarkAsDirty();
            if(save)
                SaveSkin();
        }

        public void SaveSkinIfNeeded()
        {
            if(_isDirty)
                SaveSkin();
        }
        
        private void SaveSkin()
        {
            // The dirty flag is cleared only after Save returns; the saved event then carries the
            // held skin.
            Save();
            _isDirty = false;
            _onSkinSavedObservable.OnNext(_characterSkin);
        }

        public void MarkAsDirty()
        {
            _isDirty = true;
            _dirtyObservable.OnNext(new Unit());
        }

        public void ResetToDefaultSkin(bool save)
        {
            // Unlike Load, this path marks the data dirty, so SaveSkinIfNeeded writes it even when
            // save is false.
            SetSkin(GetDefaultValue(), save, true);
        }

        public void ChangeSkin(BodyElementsCategory category, SkinElementData skinElement, bool save)
        {
            // Changes the first part in the category and keeps its color; with no such part,
            // Replace appends a new part in white. Example: with parts hair and red shirt,
            // choosing a new shirt gives hair and a red new shirt.
            var characterSkinPart = _characterSkin.GetFirstSkinPart(category);
            _characterSkin.Replace(characterSkinPart, skinElement, characterSkinPart != null ? characterSkinPart.Color : Color.white);      
            // Requires a non-null skin element, since the badge lookup reads its key.
            _badges.MarkAsSeen(skinElement);
            MarkAsDirty();
            if(save)
                SaveSkin();
        }

        public CharacterSkin GetDefaultSkin()
        {
            var skin = new CharacterSkin();
            FillSkinFromSerializableData(skin, GetDefaultValue());
            return skin;
        }

        public void SetRandomSkin(bool save)
        {
            foreach (var skinPart in _characterSkin.SkinElements)
            {
                // A part with no skin (its saved key is no longer in the game) is left as it is.
                if (skinPart.GetSkin() == null)
                    continue;
                // Draws from the available skins of the part's category, so locked skins are not
                // picked.
                var list = _availableSkins.GetSkinsFromSameCategory(skinPart.GetSkin(), true);
                var randomSkin = _randomizer.GetRandomSkin(list);
                skinPart.SetSkin(randomSkin);
                skinPart.SetColor(_randomizer.GetRandomColor(randomSkin.BodyElement));
                _badges.MarkAsSeen(randomSkin);
            }
            // The part setters fire only per-part events, so one whole-skin event follows the
            // loop.
            _characterSkin.NotifySkinChange();
            MarkAsDirty();
            if(save)
                SaveSkin();
        }

        public bool IsWearing(SkinElementData skinElement)
        {
            return _characterSkin.IsWearing(skinElement);
        }
        
        private void SetSkin(SerializableSkinSavedData playerSkin, bool save, bool markDirty)
        {
            FillSkinFromSerializableData(_characterSkin, playerSkin);
            if (markDirty) MarkAsDirty();
            if (save)
                SaveSkin();
        }

        public void FillSkinFromSerializableData(CharacterSkin characterSkin,  SerializableSkinSavedData saveData)
        {
            // Null or empty data falls back to the default data.
            if (saveData == null || saveData.Skins.IsNullOrEmpty())
            {
                FillSkinFromSerializableData(characterSkin, GetDefaultValue());
                return;
            }
            characterSkin.ClearSkins();
            foreach (var skinElement in saveData.Skins)
            {
                // A key missing from the catalog still adds a part, with a null skin, so slot
                // positions survive.
                var skin = _availableSkins.GetSkin(skinElement.Key);
                characterSkin.AddSkin(skin, skinElement.Color);
            }
        }
        
        public CharacterSkin ReadSkin(string saveDirectory)
        {
            var skin = new CharacterSkin();
            FillSkinFromSerializableData(skin, ReadData(saveDirectory));
            return skin;
        }

        public override void Load(SerializableSkinSavedData data)
        {
            // Loading fills the skin without marking it dirty, then clears the flag so earlier
            // unsaved edits don't trigger a save.
            SetSkin(data, false, false);
            _isDirty = false;
        }

        protected override SerializableSkinSavedData ToSerializableData()
        {
            return _characterSkin.ToSerializableData();
        }

        protected override void ClearContent()
        {
        }
    }
}
