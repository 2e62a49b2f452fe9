/*
 * Component the displayer fills through SetValue with the dialogue it is showing.
 */
using Tools;

namespace SpeechBubble
{
    public class BubbleDialogueDataContainer : ReactivePropertyDataContainer<BubbleDialogue>
    {
    }
}
