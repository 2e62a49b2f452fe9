using System.Collections.Generic;
using Japanese;

/// <summary>
/// One row of a verb or adjective conjugation table: the conjugated word of each form, as
/// JapaneseVerbsData and JapaneseAdjectivesData read it. ConjugableEntry.From turns it into
/// ConjugatedEntry records.
/// </summary>
public record ConjugationDataEntry(string Key, ConjugableEntryType Type, Dictionary<ConjugationFormData, JapaneseWord> ConjugatedFormsDict, ConjugableEntryCategory Category = null);
