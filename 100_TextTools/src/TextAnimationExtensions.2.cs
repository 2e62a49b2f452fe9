/*
 * Extensions that run an ITextAnimation over TextMeshPro character quads and push the results back
 * to the meshes. Animate walks a character range and tracks which word each visible character is
 * in. It hands the animation each quad vertex together with the mesh info's vertex and color
 * arrays, then calls RefreshMeshGraphicData to upload them.
 */
using TMPro;
using UnityEngine;

namespace TextTools {
    public static class TextAnimationExtensions {
        public static void Animate(this TMP_Text text, ITextAnimation textAnimation, int startCharIndex, int endCharIndex) {
            TMP_TextInfo textInfo = text.textInfo;
            var visibleCharacterCount = TMPTextExtensions.GetVisibleCharacterCount(text);

            int wordNumber = 0;
            var wordCount = textInfo.wordCount;
            // Bounds are inclusive indexes into characterInfo, so endCharIndex must stay below
            // characterCount.
            for (int i = startCharIndex; i <= endCharIndex; i++) {
                
                TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
                if (!charInfo.isVisible) continue;

                // The word index only moves forward, so characters must be visited in increasing
                // order. For example, with words starting at 0 and 6, character 7 moves wordNumber
                // from 0 to 1.
                while (wordNumber < wordCount - 1 && charInfo.index >= textInfo.wordInfo [wordNumber + 1].firstCharacterIndex) {
                    wordNumber += 1;
                }

                int meshIndex = charInfo.materialReferenceIndex;
                Vector3[] vertices = textInfo.meshInfo [meshIndex].vertices;
                Color32[] colors = textInfo.meshInfo [meshIndex].colors32;
                // A character quad has four vertices starting at vertexIndex, and the animation is
                // called once for each of them.
                for (int j = 0; j < 4; j++) {
                    var charIndex = charInfo.vertexIndex + j;
                    textAnimation.Animation(charIndex, Time.time, wordNumber, charInfo, vertices, colors, visibleCharacterCount, textInfo, startCharIndex, endCharIndex);
                }
            }
            RefreshMeshGraphicData(text);
        }
        
        /// <summary>
        /// Searches from index itself forward (after) or backward for the first visible character.
        /// If none is found, it returns a default TMP_CharacterInfo.
        /// </summary>
        public static TMP_CharacterInfo GetClosestVisibleCharacter(this TMP_TextInfo textInfo, int index, bool after) {
            if (after) {
                for (int i = index; i < textInfo.characterCount; i++) {
                    TMP_CharacterInfo charInfo = textInfo.characterInfo [i];
                    if (charInfo.isVisible) {
                        return charInfo;
                    }
                }
            }
            else {
                for (int i = index; i >= 0; i--) {
                    TMP_CharacterInfo charInfo = textInfo.characterInfo [i];
                    if (charInfo.isVisible) {
                        return charInfo;
                    }
                }
            }
            return new TMP_CharacterInfo();
        }
        
        public static void RefreshMeshGraphicData(this TMP_Text text) {
            // Colors are pushed with UpdateVertexData. Then each material's mesh receives the
            // edited vertex and color arrays and is uploaded with UpdateGeometry.
            text.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
            for (int i = 0; i < text.textInfo.materialCount; i++) {
                TMP_MeshInfo meshInfo = text.textInfo.meshInfo[i];
                meshInfo.mesh.vertices = meshInfo.vertices;
                meshInfo.mesh.colors32 = meshInfo.colors32;
                text.UpdateGeometry(meshInfo.mesh, i);
            }
        }
        
        public static void Animate(this TMP_Text text, ITextAnimation textAnimation) {
            // For an empty text the range is 0 to -1, so the loop never runs.
            Animate(text, textAnimation, 0, text.textInfo.characterCount - 1);
        }

    }
}
