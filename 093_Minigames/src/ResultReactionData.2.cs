/*
 * Configures the random reactions shown after an answer: a separate chance, text pool and colour
 * for correct and wrong answers, plus how long a reaction stays visible.
 */
using Tools;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Result Reactions")]
    public class ResultReactionData : ScriptableObject
    {
        [SerializeField] [Range(0, 1)] private float _positiveApparitionRate = 0.1f;
        [SerializeField] private string[] _positiveReactions;
        [SerializeField] [Range(0, 1)] private float _negativeApparitionRate = 0.1f;
        [SerializeField] private string[] _negativeReactions;
        [SerializeField] private Color _positiveColor;
        [SerializeField] private Color _negativeColor;
        [Header("View")]
        [SerializeField] private float _displayDurationSec = 1.5f;
        
        public bool ShouldDisplayReaction(bool isPositive)
        {
            // Draws a number in [0, 1] and compares it to the rate: with 0.1, about one answer in
            // ten shows a reaction, and a rate of 1 always does.
            return Random.Range(0f, 1f) <= (isPositive ? _positiveApparitionRate : _negativeApparitionRate);
        }

        public string PickRandomReaction(bool isPositive)
        {
            return isPositive ? _positiveReactions.PickOneRandomElement() : _negativeReactions.PickOneRandomElement();
        }

        public float DisplayDurationSec => _displayDurationSec;

        public Color GetColor(bool isPositive)
        {
            return isPositive ? _positiveColor : _negativeColor;
        }
    }
}
