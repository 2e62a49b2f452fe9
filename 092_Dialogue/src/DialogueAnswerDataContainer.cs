/*
 * Reactive data container typed to hold a single dialogue answer.
 */
using Tools;

namespace Dialogue
{
	public class DialogueAnswerDataContainer : ReactivePropertyDataContainer<DialogueAnswer>
	{
	}
}
