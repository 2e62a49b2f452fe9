/*
 * TMP_Text helpers that apply an ITextAnimation to a range of characters. Each visible character's
 * four vertices are handed to the animation, and the edited vertex and color arrays are then
 * pushed back into the meshes. The range overload tracks which word each character belongs to as
 * it walks. The whole-text overload covers indexes 0 through characterCount - 1.
 * GetClosestVisibleCharacter scans forward or backward from an index for the first visible
 * character.
 */
using TMPro;
using UnityEngine;

namespace TextTools
{
    public static class TextAnimationExtensions
    {
        public static void Animate(
            this TMP_Text text,
            ITextAnimation textAnimation,
            int startCharIndex,
            int endCharIndex)
        {
            var textInfo = text.textInfo;
            var visibleChars = text.GetVisibleCharacterCount();
            // The word counter only moves forward, so this relies on visiting characters in
            // ascending order.
            var word = 0;
            var wordAmount = textInfo.wordCount;

            for (var i = startCharIndex; i <= endCharIndex; i++)
            {
                var charInfo = textInfo.characterInfo[i];

                // Invisible characters, such as spaces, are skipped and their vertices are left
                // untouched.
                if (!charInfo.isVisible) continue;
                // Advances while the next word starts at or before this character. For example,
                // with words starting at 0 and 6, character 7 moves the counter to word 1. The
                // last word is never stepped past.
                while (word < wordAmount - 1 && charInfo.index >= textInfo.wordInfo[word + 1].firstCharacterIndex)
                {
                    word++;
                }

                var meshIdx = charInfo.materialReferenceIndex;
                var verts = textInfo.meshInfo[meshIdx].vertices;
                var colors = textInfo.meshInfo[meshIdx].colors32;

                // Each TMP character quad has four consecutive vertices starting at vertexIndex,
                // so the animation runs once per corner with the same Time.time.
                for (var j = 0; j < 4; j++)
                {
                    var index = charInfo.vertexIndex + j;
                    textAnimation.Animation(
                        index,
                        Time.time,
                        word,
                        charInfo,
                        verts,
                        colors,
                        visibleChars,
                        textInfo,
                        startCharIndex,
                        endCharIndex);
                }
            }

            // The meshes are refreshed once, after every character in the range has been edited.
            RefreshMeshGraphicData(text);
        }

        /// <summary>
        /// Returns default TMP_CharacterInfo, whose isVisible is false, when no visible character
        /// is found. The start index must lie inside characterInfo.
        /// </summary>
        public static TMP_CharacterInfo GetClosestVisibleCharacter(
            this TMP_TextInfo textInfo,
            int index,
            bool after = true)
        {
            if (after)
            {
                for (var i = index; i < textInfo.characterCount; i++)
                {
                    var charInfo = textInfo.characterInfo[i];
                    if (charInfo.isVisible)
                    {
                        return charInfo;
                    }
                }
            }
            else
            {
                for (int i = index; i >= 0; i--)
                {
                    var charInfo = textInfo.characterInfo[i];
                    if (charInfo.isVisible)
                    {
                        return charInfo;
                    }
                }
            }

            return default;
        }

        public static void RefreshMeshGraphicData(this TMP_Text text)
        {
            const TMP_VertexDataUpdateFlags updateFlags = TMP_VertexDataUpdateFlags.Colors32;
            // Only Colors32 is flagged here. Vertex positions are written to each mesh directly in
            // the loop below.
            text.UpdateVertexData(updateFlags);

            // Each material has its own mesh, so the arrays are copied and the geometry updated
            // once per material index.
            for (var i = 0; i < text.textInfo.materialCount; i++)
            {
                var mesh = text.textInfo.meshInfo[i];
                mesh.mesh.vertices = mesh.vertices;
                mesh.mesh.colors32 = mesh.colors32;
                text.UpdateGeometry(mesh.mesh, i);
            }
        }

        public static void Animate(
            this TMP_Text text,
            ITextAnimation textAnimation)
        {
            // For empty text the end index is -1, so no character is animated but the meshes are
            // still refreshed.
            text.Animate(textAnimation, 0, text.textInfo.characterCount - 1);
        }
    }
}
