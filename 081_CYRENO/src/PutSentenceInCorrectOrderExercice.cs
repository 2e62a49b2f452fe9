/*
 * An exercise in which a sentence's blocks are put in order. The sentence is an example sentence
 * with nParasiteBlocks extra blocks added by AddParasiteBlocks from the given entries, kanji and
 * dictionaries. Its string form is the correct answer.
 */
using TextTools;
using Tools;
using Tools.Interfaces;
using Japanese;
using System.Collections.Generic;

public class PutSentenceInCorrectOrderExercice : TextAnswerBasedExercice
{
    readonly ExempleSentence _exempleSentence;

    public readonly JapaneseSentence ExerciceSentence;

    protected override string CorrectAnswer => ExerciceSentence == null ? "" : ExerciceSentence.ToString();

    protected override string DescriptionKey => "Exercice/PutSentenceInCorrectOrder/Description";

    public IPlayableAudio SentenceAudio => _exempleSentence;
    public string SentenceMeaning => _exempleSentence == null ? null : _exempleSentence.Meaning;

    public PutSentenceInCorrectOrderExercice(ILessonTopic topic, ExempleSentence exempleSentence, int nParasiteBlocks, DictionaryEntry[] all, Dictionary<char, KanjiEntry> kanjiPool, JapaneseWordsDictionaries dictionaries) : base(topic, true)
    {
        _exempleSentence = exempleSentence;

        // With no example sentence, ExerciceSentence stays null, so the correct answer is the
        // empty string and the meaning is null.
        if(exempleSentence == null)
        {
            return;
        }

        ExerciceSentence = WordSimilarityFinderUtils.AddParasiteBlocks(exempleSentence.Sentence, nParasiteBlocks, all, kanjiPool, dictionaries);
    }
}
