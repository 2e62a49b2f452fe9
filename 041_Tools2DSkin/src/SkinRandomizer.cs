/*
 * Picks random skin elements and random colors for body elements, limiting colors to a configured
 * HSV range per body element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Skin Randomizer")]
    public class SkinRandomizer : ScriptableObject
    {
        [SerializeField]
        private BodyAndColors[] _possibleColors = default;
        
        public SkinElementData GetRandomSkin(List<SkinElementData> skinElements)
        {
            return skinElements.PickOneRandomElement();
        } 

        public Color GetRandomColor(BodyElement bodyElement)
        {
            var possibleColors = _possibleColors.FirstOrDefault(d => d.BodyElement == bodyElement);
            if (possibleColors == null)
            {
                return ColorUtils.GetRandomColor();
            } 
            // Min and Max are converted to HSV and each channel is drawn between them; for
            // example, hues 0.1 and 0.3 give a hue in that span. Body elements without an entry
            // get an unrestricted random color.
            Color.RGBToHSV(possibleColors.Min, out var h1, out var s1, out var v1);
            Color.RGBToHSV(possibleColors.Max, out var h2, out var s2, out var v2);
            return UnityEngine.Random.ColorHSV(h1, h2, s1, s2, v1, v2);
        }

        [Serializable]
        private class BodyAndColors
        {
            public BodyElement BodyElement;
            public Color Min;
            public Color Max;
        }
    }
}
