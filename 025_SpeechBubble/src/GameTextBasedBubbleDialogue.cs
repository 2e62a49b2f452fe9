/*
 * Dialogue asset whose text comes from a GameText; GetText converts it implicitly to string, while
 * GetGameText returns the object itself.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace SpeechBubble
{
    [CreateAssetMenu(menuName = "Scriptables/SpeechBubble/Game Text Dialogue")]
    public class GameTextBasedBubbleDialogue : BubbleDialogue, IHasText
    {
        [SerializeField] private GameText _gameText;

        public string GetText() => _gameText;

        public GameText GetGameText() => _gameText;
    }
}
