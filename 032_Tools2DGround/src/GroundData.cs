/*
 * Asset holding one ground type's step sound, with step volume falling back to 1 when no sound is
 * set.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Ground
{
    [CreateAssetMenu(menuName = "Scriptables/Ground")]
    public class GroundData : ScriptableObject
    {
        [SerializeField] private GameSound _sound;

        public GameSound StepSound => _sound;
        public float StepVolume => _sound == null ? 1 : _sound.Volume;
    }
}
