/*
 * Dialogue asset whose text is a plain string set in the inspector.
 */
using Tools.Interfaces;
using UnityEngine;

namespace SpeechBubble
{
    [CreateAssetMenu(menuName = "Scriptables/SpeechBubble/Text Dialogue")]
    public class TextBubbleDialogue : BubbleDialogue, IHasText
    {
        [SerializeField] private string _text;
        
        public string GetText() => _text;
    }
}
