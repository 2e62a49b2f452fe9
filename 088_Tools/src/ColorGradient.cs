/*
 * Serializable list of colors that is turned into a Unity Gradient with evenly spaced color and
 * alpha keys.
 */
using System;
using UnityEngine;

namespace Tools
{
    [Serializable]
    public class ColorGradient
    {
        [SerializeField]
        private Color[] _colors;

        public Gradient GetGradient()
        {
            var count = _colors.Length;
            GradientColorKey[] colorKey = new GradientColorKey[count];
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[count];
            
            for (int i = 0; i < count; i++) 
            {
                // Keys are spread evenly from 0 to 1, so three colors get times 0, 0.5 and 1. Each
                // alpha key reuses its color's alpha at the same time.
                float time = i / (float)(count - 1);
                colorKey[i] = new GradientColorKey(_colors[i], time);
                alphaKey[i] = new GradientAlphaKey(_colors[i].a, time);
            }

            var gradient = new Gradient();
            gradient.SetKeys(colorKey, alphaKey);
            return gradient;
        }
    }
}
