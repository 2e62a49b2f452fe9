/*
 * IBubbleSpeaker is the one call dialogue starters need; the container forwards it to a
 * BubbleSpeaker placed elsewhere in the hierarchy.
 */
using UnityEngine;

namespace SpeechBubble
{
    public interface IBubbleSpeaker
    {
        void Speak(BubbleDialogue bubbleDialogue);
    }
    
    internal class BubbleSpeakerContainer : MonoBehaviour, IBubbleSpeaker
    {
        [SerializeField]
        private BubbleSpeaker _bubbleSpeaker;
        
        public void Speak(BubbleDialogue bubbleDialogue)
        {
            _bubbleSpeaker.Speak(bubbleDialogue);
        }
    }
}
