/*
 * Inspector-configured base for reveal animation assets. It stores the duration multiplier, 3 by
 * default, and the pause length, 1 s by default, and leaves per-character Animation to subclasses.
 */
using UnityEngine;

namespace TextTools
{
    public abstract class TextTyperAnimation : ScriptableObject, ITextTyperAnimation
    {
        [SerializeField] private float _characterAnimationDurationMultiplier = 3;
        [SerializeField] private float _pauseDurationSec = 1;
        public float CharacterAnimationDurationMultiplier => _characterAnimationDurationMultiplier;
        public float PauseDurationSec => _pauseDurationSec;

        public abstract void Animation(int visibleIndex, int currentVisibleCharacters, float t, Vector3[] verts,
            Color32[] colors, TMPro.TMP_CharacterInfo charInfo);
    }
}
