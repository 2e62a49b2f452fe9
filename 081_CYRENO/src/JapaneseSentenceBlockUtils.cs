/*
 * Checks whether a sentence block's dictionary mapping agrees with the words around it, for
 * ambiguous particles, readings and auxiliaries. SentenceIntegrityCheck resolves the block and its
 * previous and next neighbours through the dictionaries, then runs a fixed chain of checks in
 * which the first failure returns false. Each check returns true unless its own word appears in a
 * context it knows about, so adding a rule means adding one more link to the chain. A block
 * without a key always passes.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;

public static class JapaneseSentenceBlockUtils
{
    /// <summary>
    /// Holds dictionary forms only; they are compared against DictionaryForm.Word of a following
    /// conjugated entry, so any conjugation of these verbs matches.
    /// </summary>
    private static readonly HashSet<string> QuotationVerbs = new ()
    {
        "聞く",
        "いう",
        "言う",
        "答える",
        "思う",
    };

    public static bool SentenceIntegrityCheck(JapaneseSentenceBlock block, JapaneseSentenceBlock previousBlock, JapaneseSentenceBlock nextBlock, JapaneseWordsDictionaries dictionaries)
    {
        // Both local functions return false. Every failing check returns through one of them,
        // which labels it as either a mapping error or a sentence-usage error.
        bool TriggerMappingError()
        {
            return false;
        }

        bool TriggerSentenceError()
        {
            return false;
        }
        
        // Plain text and punctuation carry no key, so there is nothing to validate.
        if (block.IsNotRelatedToAnyWord())
        {
            return true;
        }

        IJapaneseWordWithMeaning blockWord = block.GetJapaneseWord(dictionaries);
        if (blockWord == null)
        {
            // The block has a key, but that key resolves to no entry in the dictionaries.
            return false;
        }

        // ToString strips indicators and hides furigana, so the comparison is between the visible
        // text and the entry's Word; any mismatch means the key points at another word.
        if (block.ToString() != blockWord.Word)
        {
            return false;
        }
        
        // Neighbours are null at the sentence edges, and their words are null when those blocks
        // are unmapped; every check below tolerates a null neighbour.
        IJapaneseWordWithMeaning previousWord = previousBlock == null 
            ? null 
            : previousBlock.GetJapaneseWord(dictionaries);
        IJapaneseWordWithMeaning nextWord = nextBlock == null 
            ? null 
            : nextBlock.GetJapaneseWord(dictionaries);
        
        // いる after a te-form is the auxiliary of ている
        if (!IsIruMappingCorrect(blockWord, previousWord))
        {
            return TriggerMappingError();
        }
        
        // 町 can be read in two ways
        if (!IsMachiOrChouMappingCorrect(blockWord, previousWord))
        {
            return TriggerMappingError();
        }
        
        if (!IsToQuotationMappingCorrect(blockWord, previousWord, previousBlock, nextWord))
        {
            return TriggerMappingError();
        }
        
        // "から" is for a specific purpose.
        if (!IsKaraMappingCorrect(blockWord, previousWord))
        {
            return TriggerMappingError();
        }
        
        // Fix similar kanjis during sentence mapping
        if (!IsNanMappingCorrect(blockWord, previousWord, nextWord, nextBlock))
        {
            return TriggerMappingError();
        }
        
        if (!IsNiInterlocutorMappingCorrect(blockWord, previousWord))
        {
            return TriggerMappingError();
        }
        
        if (!IsCorrectNounMapping(blockWord, nextWord))
        {
            return TriggerMappingError();
        }
        
        if (!IsNaAdjectiveUsageCorrect(blockWord, nextWord))
        {
            return TriggerSentenceError();    
        }

        // The で check runs last; its failure is reported as a sentence error.
        return IsDeMappingCorrect(blockWord, previousWord) || TriggerSentenceError();
    }
    
    private static bool IsNaAdjectiveUsageCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning nextWord)
    {
        // Flags a na-adjective left in dictionary form and directly followed by a noun entry,
        // since the な is missing; レトロ is the only word exempt. Example: 静か followed by a noun
        // returns false.
        if (word is ConjugatedEntry c && c.Type.Key == "naAdj" 
                                      && c.IsSameAsDictionaryForm && nextWord != null)
        {
            if (nextWord is DictionaryEntry d && d.Category == "noun")
            {
                if (word.Word == "レトロ")
                {
                    return true;
                }
                return false;
            }
        }
        
        return true;
    }

    private static bool IsCorrectNounMapping(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning nextWord)
    {
        // Name suffixes are neither words as we dont truly known, everything can be a name
        if (nextWord != null)
        {
            // When the next word is a suffix entry or 先生, the preceding word may be an NPC name or
            // a proper noun, but not a common noun entry.
            if (nextWord is DictionaryEntry d && (d.Category == "suffix" || d.Word.Word == "先生"))
            {
                if (word is NPCNameModel)
                {
                    return true;
                }
                
                if (word is DictionaryEntry w && !w.IsProperNoun() &&
                    w.Category == "noun")
                {
                    return false;
                }
                
            }
        }
        
        return true;
    }

    /// <summary>
    /// After something with a counter, it frequently is literally "nan" instead of "nani"
    /// </summary>
    private static bool IsNanMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord, IJapaneseWordWithMeaning nextWord, JapaneseSentenceBlock nextBlock)
    {
        if (word.Word != "何")
        {
            return true;
        }

        // If the reading is neither なに nor なん, both flags are false, so any branch below that is
        // taken fails.
        bool shouldBeNani = word.Reading == "なに";
        bool shouldBeNan = word.Reading == "なん";

        // If followed by a question mark, it should be read nani
        if (nextBlock != null && nextBlock.OriginalString == "？")
        {
            return shouldBeNani;
        }
        
        if (nextWord != null)
        {
            if (nextWord is DictionaryEntry d)
            {
                // Example: 何 followed by a counter-tagged entry needs the なん reading; mapped to
                // なに, it returns false.
                if (d.Tags.Any(t => t.Key == "Counters"))
                {
                    return shouldBeNan;   
                }
            }

            // When followed by と, it should be read nan
            if (nextWord.Word == "と")
            {
                return shouldBeNan;
            }

            // When followed by です, it should be read nan
            if (nextWord is ConjugatedEntry conjugatedEntry && conjugatedEntry.DictionaryForm.Word == "です")
            {
                return shouldBeNan;
            }   
        }
        
        return true;
    }

    /// <summary>
    /// に should be correctly mapped : 私に, 先生に but 部屋に
    /// </summary>
    private static bool IsNiInterlocutorMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord)
    {
        if (word.Word != "に")
        {
            return true;
        }

        // These two keys are told apart only by the flag names here. The checks below pick between
        // them based on the previous word, and the first matching rule decides.
        bool shouldBeInterlocutor = word.Key == "K00932";
        bool shouldBePlace = word.Key == "K00135";

        if (previousWord != null)
        {
            // 私に
            if (previousWord is NPCNameModel)
            {
                return shouldBeInterlocutor;
            }
            
            if (previousWord is DictionaryEntry d)
            {
                if (d.IsCharacterName())
                {
                    return shouldBeInterlocutor;
                }
                
                if (d.Category == "suffix")
                {
                    // A suffix tagged Geography or BuildingsPlaces marks a place; any other suffix
                    // is taken as part of a person reference.
                    if (d.Tags.Any(t => t.Key == "Geography" || t.Key == "BuildingsPlaces"))
                    {
                        return shouldBePlace;
                    }

                    return shouldBeInterlocutor;
                }

                if (d.Category == "pronoun" || d.Word.Word == "彼女")
                {
                    return shouldBeInterlocutor;
                }

                // A word whose last character is 人 is taken as a person, so the particle must be
                // the interlocutor one; the empty check guards the [^1] index.
                if (!string.IsNullOrEmpty((string)d.Word) && d.Word.Word[^1] == '人')
                {
                    return shouldBeInterlocutor;
                }
            }
        }
        
        return true;
    }

    private static bool IsIruMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord)
    {
        // After a te-form, a dictionary-form いる must map to K01062. That key is rejected when the
        // previous word is not a conjugated entry, including at the sentence start. After a
        // conjugated word in another form, any mapping passes.
        if (word is ConjugatedEntry c && c.DictionaryForm.Word == "いる")
        {
            if (previousWord is ConjugatedEntry prevConjugatedEntry)
            {
                // ている or 居る
                if (prevConjugatedEntry.Form.Tag == ConjugatedFormTagConstants.GetTeFormTag())
                {
                    return c.WordDictionaryKey == "K01062";
                }
            }
            else if (c.WordDictionaryKey == "K01062")
            {
                return false;
            }
        }

        return true;
    }
    
    private static bool IsMachiOrChouMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord)
    {
        if (word.Word != "町")
        {
            return true;
        }

        // If we have a name before a town name, it should be "ちょう" and not まち
        if (previousWord is DictionaryEntry d && d.Category == "TownNames")
        {
            return word.Reading == "ちょう";
        }
        
        return true;
    }
    
    private static bool IsToQuotationMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord, JapaneseSentenceBlock previousBlock, IJapaneseWordWithMeaning nextWord)
    {
        if (word.Word != "と")
        {
            return true;
        }

        // At the start of a sentence there is no context to check, so any mapping of と passes.
        if (previousBlock == null)
        {
            return true;
        }

        bool shouldBeQuotation = word.Key == "K00934";

        // The comparison is against the exact raw piece, so a block that is only a closing bracket
        // forces the quotation key.
        if (previousBlock.OriginalString == "」" || previousBlock.OriginalString == "』")
        {
            return shouldBeQuotation;
        }

        // ～って + (言う or 思う) = と
        if (nextWord is ConjugatedEntry c && QuotationVerbs.Contains(c.DictionaryForm.Word))
        {
            return shouldBeQuotation;
        }
        
        return true;
    }
    
    private static bool IsKaraMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord)
    {
        if (word.Word != "から")
        {
            return true;
        }

        if (previousWord == null)
        {
            return true;
        }
        
        // ~てから
        if (previousWord is ConjugatedEntry prevConjugatedEntry
            && prevConjugatedEntry.Form.Tag == ConjugatedFormTagConstants.GetTeFormTag())
        {
            if (word is DictionaryEntry d && d.Key == "K00273")
            {
                return true;
            }
            return false;
        }
        
        return true;
    }
    
    private static bool IsDeMappingCorrect(IJapaneseWordWithMeaning word, IJapaneseWordWithMeaning previousWord)
    {
        if (word.Word != "で")
        {
            return true;
        }

        if (previousWord == null)
        {
            return true;
        }

        // 二人で
        if (previousWord.Word == "一人" || previousWord.Word == "二人")
        {
            if (word is DictionaryEntry d)
            {
                return d.Key == "K00310";
            }
            return false;
        }

        // 1個で
        if (previousWord.Word == "個")
        {
            if (word is DictionaryEntry d)
            {
                return d.Key == "K00937";
            }
            return false;
        }
        
        return true;
    }
}
