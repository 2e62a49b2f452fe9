/*
 * Formatter asset that wraps the input in <anim=key> and </anim> tags, which TextAnimationUtils
 * later parses into animated character ranges.
 */
using Tools;
using UnityEngine;

namespace TextTools {
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Text Animation")]
    public class TextAnimationFormatter : TextFormatter {
        [SerializeField] private TextAnimationData _animation;
        public override string ProcessString(string originalString) 
            => $"<anim={_animation.Key}>" + originalString + "</anim>";
    }
}
