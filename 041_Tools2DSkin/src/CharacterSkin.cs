/*
 * Keeps a character's look as an ordered list of parts, each pairing a skin element with a color.
 * A part's index is its slot: renderers pick their part by their own sibling index, and parts
 * without a skin keep their place. Changes that can alter which parts show, or how many there are,
 * go to subscribers as the whole skin through a subject. A skin or color change inside one part is
 * reported by that part's own observables instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;
using Color = UnityEngine.Color;


namespace Tools2D.Skin
{
    [Serializable]
    public class CharacterSkin
    {
        [SerializeField, NonReorderable] private List<CharacterSkinPart> _skinElements = new List<CharacterSkinPart>();
        private readonly Subject<CharacterSkin> _onCharacterSkinChanged = new Subject<CharacterSkin>();

#region Getters
        
        public List<CharacterSkinPart> SkinElements => _skinElements;
        public bool IsWearing(SkinElementData skin)
        {
            // Compares by reference against each part's skin.
            return _skinElements.Any(s => s.GetSkin() == skin);
        }

        public IObservable<CharacterSkin> OnCharacterSkinChanged => _onCharacterSkinChanged;
        public CharacterSkinPart GetSkin(int index)
        {
            // An index past the end gives null rather than throwing.
            if (index >= _skinElements.Count)
                return default;
                
            return _skinElements[index];
        }
        
        public CharacterSkinPart GetSkinBySortOrder(int index)
        {
            var skinsBySortOrder = GetVisibleSkinsBySortOrder();
            if (index >= skinsBySortOrder.Length)
                return default;
                
            return skinsBySortOrder[index];
        }
        
        public CharacterSkinPart[] GetVisibleSkinsBySortOrder()
        {
            // Skips parts without a skin and sorts by body-element sort order. OrderBy is stable,
            // so parts with equal order keep their list order. Example: parts with orders 3, none
            // and 1 give the third part, then the first.
            return _skinElements
                .Where(s => s.GetSkin() != null)
                .OrderBy(s => s.GetSkin().BodyElement.SortOrder)
                .ToArray();
        }

#endregion
        
#region Modify Skin

        public void AddSkin(SkinElementData skin, Color color)
        {
            _skinElements.Add(new CharacterSkinPart(skin, color));
            NotifySkinChange();
        }

        public void ClearSkins()
        {
            // Assigns a new list instead of clearing the old one, so a list fetched earlier
            // through SkinElements no longer tracks this skin.
            _skinElements = new List<CharacterSkinPart>();
            NotifySkinChange();
        }
        
        public void Replace(CharacterSkinPart oldSkin, CharacterSkinPart newSkin)
        {
            Replace(oldSkin, newSkin.GetSkin(), newSkin.Color);
        }

        /// <summary>
        /// With no old part, the new skin is appended with the given color. Otherwise the old part
        /// is changed in place, which keeps its index and fires that part's own skin and color
        /// events.
        /// </summary>
        public void Replace(CharacterSkinPart oldSkin, SkinElementData newSkinElement, Color color)
        {
            if (oldSkin == null)
            {
                AddSkin(newSkinElement, color);
                NotifyVisibilityChanges(null, newSkinElement);
                return;
            }

            var previousSkinElementData = oldSkin.GetSkin();
            oldSkin.SetSkin(newSkinElement);
            oldSkin.SetColor(color);
            NotifyVisibilityChanges(previousSkinElementData, newSkinElement);
        }
        
#endregion

#region Notifications


        /// <summary>
        /// Fires the whole-skin event only when other parts may need to re-check their visibility:
        /// the body element changed, or either skin lists overridden elements. A same-element swap
        /// with no overrides is left to the part's own skin event.
        /// </summary>
        private void NotifyVisibilityChanges(SkinElementData previous, SkinElementData current)
        {
            if (previous == current)
                return;
            if (previous?.BodyElement != current?.BodyElement)
            {
                NotifySkinChange();
                return;
            }

            // For a null skin the expression is null and falls back to false, so a missing skin
            // counts as having no overrides.
            if (!previous?.GetOverridedElements().IsNullOrEmpty() ?? false)
            {
                NotifySkinChange();
                return;
            }

            if (!current?.GetOverridedElements().IsNullOrEmpty() ?? false)
            {
                NotifySkinChange();
                return;
            }
        }

#endregion

#region Utils

        public CharacterSkinPart GetFirstSkinPart(BodyElement bodyElement)
        {
            // A part without a skin gives null here, so a null body element matches such a part.
            return SkinElements.FirstOrDefault(s => s.GetSkin()?.BodyElement == bodyElement);
        }

        public CharacterSkinPart GetFirstSkinPart(BodyElementsCategory category)
        {
            // Drops null parts and parts without a skin before asking the category, so Contains
            // never sees a null body element from an empty part.
            return SkinElements.Where(s => s?.GetSkin() != null)
                .FirstOrDefault(s => category.Contains(s.GetSkin().BodyElement));
        }
        
        /// <summary>
        /// If there is a current skin element that is not compatible with new one, return true. 
        /// </summary>
        public bool ShouldBeHidden(SkinElementData skinElement)
        {
            // A part with no skin hides nothing. An element is hidden when any worn skin lists
            // its body element as overridden.
            foreach (var skinPart in _skinElements)
            {
                if (skinPart.GetSkin() == null)
                    continue;
                var overridedElements = skinPart.GetSkin().GetOverridedElements();
                if (overridedElements != null)
                {
                    if (overridedElements.Contains(skinElement?.BodyElement))
                        return true;
                }
            }

            return false;
        }

        public CharacterSkin Clone()
        {
            // The copy has its own part objects, so editing its parts fires no events on this
            // skin's parts. The skin assets themselves are shared.
            var newSkin = new CharacterSkin();
            newSkin.From(this);
            return newSkin;
        }

        public void From(CharacterSkin characterSkin)
        {
            // Clears before copying so the parts match the source, then fires one whole-skin
            // event.
            _skinElements.Clear();
            foreach (var skinPart in characterSkin._skinElements)
            {
                _skinElements.Add(new CharacterSkinPart(skinPart));
            }
            NotifySkinChange();
        }

        #endregion

        /// <summary>
        /// Public so callers that edit parts directly, as SetRandomSkin does, can announce the
        /// result once.
        /// </summary>
        public void NotifySkinChange()
        {
            _onCharacterSkinChanged.OnNext(this);   
        }
    }
}
