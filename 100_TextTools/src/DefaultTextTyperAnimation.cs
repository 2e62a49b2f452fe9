/*
 * Fallback reveal that only switches alpha: characters up to the revealed count are fully opaque
 * and the rest are transparent, with no easing, 1 s pauses and a duration multiplier of 1.
 */
using Tools;
using UnityEngine;

namespace TextTools
{
    public class DefaultTextTyperAnimation : ITextTyperAnimation
    {
        public float CharacterAnimationDurationMultiplier => 1;
        public float PauseDurationSec => 1;

        public void Animation(int visibleIndex, int currentVisibleCharacters, float t, Vector3[] verts, Color32[] colors, TMPro.TMP_CharacterInfo charInfo)
        {
            byte alpha = (byte)(visibleIndex <= currentVisibleCharacters ? 255 : 0);

            // Each character quad has four vertices, starting at vertexIndex.
            for (int i = 0; i < 4; i++)
            {
                int index = charInfo.vertexIndex + i;
                var originalColor = colors[index];
                colors[index] = originalColor.ChangeAlpha(alpha);
            }
        }
    }
}
