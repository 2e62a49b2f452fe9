/*
 * Holds the current example sentence, which sibling views subscribe to through Property.
 */
using Tools;

public class ExempleSentenceDataContainer : ReactivePropertyDataContainer<ExempleSentence>
{
}
