/*
 * Reactive data container base specialised for DialogueAnswer values, with no added members.
 */
using Tools;

namespace Dialogue
{
    public class DialogueAnswerDataContainer : ReactivePropertyDataContainer<DialogueAnswer>
    {

    }
}
