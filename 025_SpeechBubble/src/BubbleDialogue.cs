/*
 * Base asset for one bubble line: the unpaused seconds it stays up and an optional sound, which is
 * null when switched off.
 */
using Tools;
using UnityEngine;

namespace SpeechBubble
{
    public abstract class BubbleDialogue : ScriptableObject
    {
        [SerializeField] private float _durationSec = 2.5f;

        [SerializeField] private Optional<GameSound> _sound;

        public float DurationSec  => _durationSec;

        public GameSound Sound => _sound.Enabled ? _sound.Value : null;
    }
}
