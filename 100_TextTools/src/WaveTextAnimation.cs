/*
 * Animation asset that offsets each vertex by a sine of time on X, Y or both, using the same
 * amplitude for each axis. The phase comes from the word index, the visible character index or the
 * vertex's x position, each scaled by _effectZone. TextAnimationExtensions calls it once per
 * vertex per frame.
 */
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Animation/Wave")]
    public class WaveTextAnimation : TextAnimationData
    {
        [SerializeField] private float _frequency = 5;
        [SerializeField] private float _amplitude = 10;
        [SerializeField] private float _effectZone = 100;
        [SerializeField] private bool _isX = true;
        [SerializeField] private bool _isY = true;
        [SerializeField] private bool _byWord;
        [SerializeField] private bool _perCharacter;

        public override void Animation(
            int vertexIndex,
            float time,
            int wordIndex,
            TMPro.TMP_CharacterInfo charInfo,
            Vector3[] verts,
            Color32[] colors,
            int totalVisibleChars,
            TMPro.TMP_TextInfo textInfo,
            int startAnimIndex,
            int endAnimIndex)
        {
            // The offset is added to the vertex passed in. In word or character mode, all four
            // corners of a glyph share a phase and move together.
            var wave = SinWave(verts[vertexIndex], time, wordIndex, charInfo.VisibleIndex());
            verts[vertexIndex] += wave;
        }

        private Vector3 SinWave(Vector3 origin, float time, int wordIndex, int charIndex)
        {
            var phase = GetPhase(origin, wordIndex, charIndex);
            var y = _isY ? _amplitude * Mathf.Sin(time * _frequency + phase) : 0;
            // X and Y use the same sine value, so with both axes enabled each vertex moves along a
            // diagonal.
            return new Vector3(_isX ? _amplitude * Mathf.Sin(time * _frequency + phase) : 0, y);
        }

        /// <summary>
        /// _byWord is checked before _perCharacter and takes precedence. With _perCharacter and
        /// _effectZone 100, visible character 50 gets phase π/2. In the default mode, a vertex at x
        /// = 200 gets phase 2 radians, so each corner of a glyph has its own phase.
        /// </summary>
        private float GetPhase(Vector3 origin, int wordIndex, int charIndex)
        {
            if (_byWord)
            {
                return wordIndex * Mathf.PI / _effectZone;
            }

            if (_perCharacter)
            {
                return charIndex * Mathf.PI / _effectZone;
            }

            return origin.x / (_effectZone);
        }
    }
}
