/*
 * A text formatter asset that appends a sprite tag to the end of the input string. The tag is the
 * sprite named by _emojiName, with spacing, size and vertical offset chained onto it.
 */
using Tools;
using UnityEngine;

namespace TextTools {
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Append Emoji")]
    public class AppendEmojiTextFormatter : TextFormatter {
        [SerializeField] private string _emojiName;
        [SerializeField] private float _verticalOffset;

        [Tooltip("In [em] unit")]
        [SerializeField] private float _spacing;
        [SerializeField] private float _size = 1f;
        public override string ProcessString(string originalString) {
            var emojiTag = SpriteUtils.GetSprite(_emojiName)
                .Space(_spacing)
                .Size(_size)
                .VOffset(_verticalOffset);
            
            // The tag goes after the original text, so the emoji always trails it.
            var result = originalString + emojiTag;
            return result;
        }
    }
}
