/*
 * Contract for the reveal effect TextTyper runs on each visible character every frame, plus the
 * pause length and the duration multiplier it uses.
 */
using UnityEngine;

namespace TextTools
{
    public interface ITextTyperAnimation
    {
        float PauseDurationSec { get; }
        float CharacterAnimationDurationMultiplier { get; }
        void Animation(int visibleIndex, int currentVisibleCharacters, float t, Vector3[] verts, Color32[] colors,
            TMPro.TMP_CharacterInfo charInfo);
    }
}
