/*
 * Text formatter asset that appends a sprite tag to the end of any string it processes. The tag is
 * built from the serialized sprite name, then given spacing, size and vertical offset.
 */
using Tools;
using UnityEngine;

namespace TextTools
{
    [CreateAssetMenu(menuName = "Scriptables/Text Formatters/Append Emoji")]
    public class AppendEmojiTextFormatter : TextFormatter
    {
        [SerializeField] private float _size = 1;
        [SerializeField] private string _emojiName;
        [SerializeField] private float _verticalOffset;

        [Tooltip("In [em] unit")]
        [SerializeField] private float _spacing;

        public override string ProcessString(string originalString)
        {
            var emojiTag = SpriteUtils
                .GetSprite(_emojiName)
                .Space(_spacing, true)
                .Size(_size)
                .VOffset(_verticalOffset);
            // The tag goes after the text, so the emoji trails it.
            return originalString + emojiTag;
        }
    }
}
