/*
 * NPC data whose skin can borrow body parts from a saved skin. GetSkin returns the stored skin
 * when no common body elements are listed. Otherwise it works on a clone of that skin and, for
 * each listed element, either recolours the existing part with the saved part's colour or swaps in
 * the saved part whole. Later entries for the same element overwrite earlier ones on the same
 * clone.
 */
using System;
using UnityEngine;
using Tools2D.Skin;
using Tools;

namespace Tools2D.NPC
{
    [CreateAssetMenu(menuName = "Scriptables/NPC/NPC Related to save skin Data")]
    public class NPCDataRelatedToSavedSkin : NPCData
    {
        [SerializeField] private CommonBody[] _commonBodyElements;
        [SerializeField] private SkinSavedDataHolder _savedSkin;

        public override CharacterSkin GetSkin()
        {
            if (!IsUsingOtherSkin)
                return GetOriginalSkin();
            return GetOverridedSkin(); ;
        }
        private CharacterSkin GetOriginalSkin()
            => base.GetSkin();

        /// <summary>
        /// A null or empty list means no overrides, so the stored skin is returned as is.
        /// </summary>
        private bool IsUsingOtherSkin
            => !_commonBodyElements.IsNullOrEmpty();
        private CharacterSkin GetOverridedSkin()
        {
            // Replacements go into the result of Clone, not into the stored skin.
            var skin = GetOriginalSkin().Clone();
            foreach (var commonBody in _commonBodyElements)
            {
                var part=commonBody.BodyElement;
                if (commonBody.OnlyColor)
                {
                    var originalPart = skin.GetFirstSkinPart(part);
                    var changedPart = _savedSkin.Skin.GetFirstSkinPart(part);
                    // If the saved skin has no part for this element, the original part keeps its
                    // colour.
                    if(changedPart!=null)
                    {
                        var color = changedPart.Color;
                        skin.Replace(originalPart, originalPart.GetSkin(), color);
                    }
                }
                else
                {
                    skin.Replace(skin.GetFirstSkinPart(part), _savedSkin.Skin.GetFirstSkinPart(part));
                }
            }
            return skin;
        }

        [System.Serializable]
        private class CommonBody
        {
            public BodyElement BodyElement;
            public bool OnlyColor;
        }
    }
}
