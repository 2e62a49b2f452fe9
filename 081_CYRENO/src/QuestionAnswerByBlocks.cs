/*
 * Sentence answer built from blocks, carrying its audio and the full sentence as the single
 * accepted string.
 */
using Tools.Interfaces;

public class QuestionAnswerByBlocks : QuestionAnswer, ISentenceAudio, ISentenceAnswer
{
    public readonly JapaneseSentence SentenceByBlocks;

    public IPlayableAudio SentenceAudio { get; }

    public QuestionAnswerByBlocks(JapaneseSentence sentence, IPlayableAudio audio, string fullAnswer) : base(new []{fullAnswer})
    {
        SentenceByBlocks = sentence;
        SentenceAudio = audio;
    }

    /// <summary>
    /// Gives 3 seconds per block that is neither fixed nor parasite, so 5 blocks with one fixed and
    /// one parasite give 9 seconds.
    /// </summary>
    public float GetStandardDurationSec()
    {
        float durationSec = 0;

        foreach (JapaneseSentenceBlock block in SentenceByBlocks.GetBlocks())
        {
            if (!block.IsFixed() && !block.IsParasite())
            {
                durationSec += 3;
            }
        }

        return durationSec;
    }
}
