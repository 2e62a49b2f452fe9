/*
 * Holds the current example sentence that sibling views subscribe to.
 */
using Tools;

public class ExempleSentenceDataContainer : ReactivePropertyDataContainer<ExempleSentence>
{
}
