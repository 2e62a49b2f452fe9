/*
 * Reveal animation asset that grows, fades in and slides down each character as its t goes from 0
 * to 1. Characters past the revealed count are collapsed to invisible points. Each call rewrites
 * the four vertices and colors of one character quad.
 */
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Typer Animation/Standard")]
    public class StandardTextTyperAnimation : TextTyperAnimation
    {
        [SerializeField] private float _offsetScale = 0.1f;
        [SerializeField] private bool _animatedScale;
        
        public override void Animation(int visibleIndex, int currentVisibleCharacters, float t, Vector3[] verts, Color32[] colors,
            TMPro.TMP_CharacterInfo charInfo)
        {
            float scale = visibleIndex <= currentVisibleCharacters ? _animatedScale ? Mathf.Lerp(0, 1, t) : 1 : 0;
            // Alpha follows sin and the offset follows cos of t·π/2, so at t = 0.5 alpha is about
            // 180 and the character sits about 0.71 of its full offset above its place, where full
            // offset is _offsetScale times the point size.
            byte alpha = (byte)(visibleIndex <= currentVisibleCharacters ? 255f * Mathf.Sin(t * Mathf.PI / 2) : 0);
            Vector3 offset = visibleIndex <= currentVisibleCharacters ? new Vector3(0, Mathf.Cos(t * Mathf.PI / 2), 0) : Vector3.zero;
                        
            // Midpoint of the quad's first and third vertices, used as the center that scaling
            // pulls toward.
            var avg = (verts[charInfo.vertexIndex] + verts[charInfo.vertexIndex + 2]) / 2f;
            
            for (int i = 0; i < 4; i++)
            {
                int index = charInfo.vertexIndex + i;
                var original = verts[index];
                var originalColor = colors[index];
                
                //scale
                verts[index] = scale * (original - avg) + avg + _offsetScale * charInfo.pointSize * offset;
                colors[index] = new Color32(originalColor.r, originalColor.g, originalColor.b, alpha);
            }
        }
    }
}
