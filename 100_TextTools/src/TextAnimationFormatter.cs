/*
 * Text formatter asset that wraps its input in an anim tag carrying the assigned animation's key.
 * TextAnimationUtils later parses that tag into a character range.
 */
using Tools;
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Text Animation")]
    public class TextAnimationFormatter : TextFormatter
    {
        [SerializeField] private TextAnimationData _animation;

        public override string ProcessString(string originalString)
        {
            return $"<anim={_animation.Key}>{originalString}</anim>";
        }
    }
}
