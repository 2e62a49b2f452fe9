/*
 * Immutable settings for generating a round's notes: how many notes and intruders, plus three
 * on/off switches, all set once in the constructor.
 */
namespace MelreRo
{
    public class NotesGenerationParameters
    {
        public int MaxElements { get; }
        public int MaxIntruders { get; }
        public bool AllowMoreThanTwoMatchesPerWord { get; }
        public bool UseComplexAlgo { get; }
        public bool IntrudersNotNecessaryWords { get; }

        /// <summary>
        /// The parameter names differ from the properties they fill: allowMultipleWordsCombination
        /// sets AllowMoreThanTwoMatchesPerWord, shouldUseComplexAlgo sets UseComplexAlgo,
        /// allowNonWordsNotes sets IntrudersNotNecessaryWords.
        /// </summary>
        public NotesGenerationParameters(int numberOfNotes, int numberOfIntruders, bool allowMultipleWordsCombination, bool shouldUseComplexAlgo, bool allowNonWordsNotes)
        {
            MaxElements = numberOfNotes;
            MaxIntruders = numberOfIntruders;
            AllowMoreThanTwoMatchesPerWord = allowMultipleWordsCombination;
            UseComplexAlgo = shouldUseComplexAlgo;
            IntrudersNotNecessaryWords = allowNonWordsNotes;
        }

        /// <summary>
        /// The last steps' rules: every generation option is on.
        /// </summary>
        public static NotesGenerationParameters EndGameParamaters(int elements, int intruders)
        {
            // Only the counts vary here.
            return new NotesGenerationParameters(elements, intruders, true, true, true);
        }
    }
}
