/*
 * Dialogue asset shown as pictures; GetImages returns the stored array itself, so edits to it
 * change the asset.
 */
using Tools;
using UnityEngine;

namespace SpeechBubble
{
    [CreateAssetMenu(menuName = "Scriptables/SpeechBubble/Images Dialogue")]
    public class ImagesBubbleDialogue : BubbleDialogue
    {
        [SerializeField] private SpriteWithColor[] _images;

        public SpriteWithColor[] GetImages() => _images;
    }
}
