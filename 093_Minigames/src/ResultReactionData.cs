/*
 * Configures the random short texts shown after an answer. Correct and wrong answers each have
 * their own chance, text pool and color, and one setting controls how long a reaction stays on
 * screen.
 */
using Tools;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Result Reactions")]
    public class ResultReactionData : ScriptableObject
    {
        [SerializeField, Range(0, 1)] float _positiveApparitionRate = 0.1f;

        [SerializeField] string[] _positiveReactions;

        [SerializeField, Range(0, 1)] float _negativeApparitionRate = 0.1f;

        [SerializeField] string[] _negativeReactions;

        [Header("View")]
        [SerializeField] 
        float _displayDurationSec = 1.5f;

        [SerializeField] Color _positiveColor;
        [SerializeField] Color _negativeColor;

        public bool ShouldDisplayReaction(bool isPositive)
        {
            // Unity's float Random.Range includes both ends, so a rate of 1 always shows a
            // reaction. With the default of 0.1, about one answer in ten shows one.
            return Random.Range(0f, 1f) <= (isPositive ? _positiveApparitionRate : _negativeApparitionRate);
        }

        public string PickRandomReaction(bool isPositive)
        {
            if (isPositive)
                return _positiveReactions.PickOneRandomElement();
            // Any answer that is not positive draws from the negative pool.
            return _negativeReactions.PickOneRandomElement();
        }

        public float DisplayDurationSec => _displayDurationSec;

        public Color GetColor(bool isPositive)
        {
            return isPositive ? _positiveColor : _negativeColor;
        }
    }
}
