/*
 * Contract for a keyed, timed per-character text effect that edits a character's mesh vertices and
 * colors, given its word and animation range.
 */
using UnityEngine;

namespace TextTools
{
    public interface ITextAnimation
    {
        float DurationSec { get; }
        string Key { get; }

        void Animation(int vertexIndex, float time, int wordIndex, TMPro.TMP_CharacterInfo charInfo,
            Vector3[] verts, Color32[] colors, int totalVisibleChars, TMPro.TMP_TextInfo textInfo, int startAnimIndex,
            int endAnimIndex);
    }
}
