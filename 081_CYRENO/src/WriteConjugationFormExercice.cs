/*
 * An exercise asking for one conjugated form of a word, given another form. Both forms are built
 * from the entry's conjugable data at construction, and the expected answer is the reading of the
 * destination form.
 */
using Japanese;
using Tools;
using TextTools;

public class WriteConjugationFormExercice : TextAnswerBasedExercice
{
    public readonly JapaneseWord ConjugatedEntryAnswer;
    public readonly JapaneseWord ConjugatedEntryQuestion;
    readonly string _meaning;

    public readonly DictionaryEntry RelatedEntry;
    public WriteConjugationFormExercice(DictionaryEntry entry, UnlockableConjugationForm originConjugation, UnlockableConjugationForm destinationConjugation) : base(destinationConjugation, true)
    {
        RelatedEntry = entry;
        ConjugatedEntryQuestion = GetConjugatedEntry(originConjugation, entry);
        ConjugatedEntryAnswer = GetConjugatedEntry(destinationConjugation, entry);
        // The destination form's full text, styled and bolded, is shown under the description.
        _meaning = destinationConjugation.Form.FullText.WithStyle(TextStyle.Conjugation).Bold();
    }
    protected override string DescriptionKey => "Exercice/Conjugation/Description";

    public override string GetDescription(GameTextDictionaryVariable dictionary)
    {
        // A <br> line break separates the localized description from the styled form name.
        return base.GetDescription(dictionary) + "<br>" + _meaning;
    }

    protected override string CorrectAnswer => ConjugatedEntryAnswer.Reading;
    public string Answer => CorrectAnswer;

    JapaneseWord GetConjugatedEntry(UnlockableConjugationForm conjugation, DictionaryEntry entry)
    {
        return entry.ConjugableEntry.GetConjugatedWord((conjugation.Form));
    }
}
