using System;
using System.Text;
using Japanese;
using Localization;
using TextTools;
using Tooltips;
using Tools;
using Tools.Interfaces;
using UnityEngine;

public static class TooltipsExtensions
{
    private const string IDontKnowThisWordKey = "Tooltip/IDontKnowThisWord";
    
    public static TooltipBuilder FillTooltipWithKanji(this TooltipBuilder builder, KanjiEntry kanjiEntry, bool isKnown)
    {
        // The localized string is converted explicitly here because the ternary needs both
        // branches to be string.
        string text = isKnown ? kanjiEntry.Meaning : (string)new LocalizedString(IDontKnowThisWordKey);
        builder = builder.SetText(text);
        return builder;
    }
    
    public static TooltipBuilder FillTooltipWithIDontKnow(this TooltipBuilder builder)
    {
        return builder.SetText(new LocalizedString(IDontKnowThisWordKey));
    }

    public static TooltipBuilder FillTooltipWithEntry(this TooltipBuilder builder, DictionaryEntry entry, bool isKnown, FuriganaSaveDataHolder furiganaSaveData)
    {
        // Entries go through the generic word path with no title formatter.
        return builder.FillTooltipWithJapaneseWord(entry, isKnown, null, furiganaSaveData);
    }
    
    public static TooltipBuilder FillTooltipWithJapaneseWord(this TooltipBuilder builder,
        IJapaneseWordWithMeaning word, bool isKnown, TextFormatter titleFormatter, FuriganaSaveDataHolder furiganaSaveData)
    {
        // The audio and title are set whether or not the word is known; only the text and image
        // depend on isKnown.
        builder = builder.SetAudio(word).SetText(GetTooltipText(word, isKnown, furiganaSaveData)).SetTitle(GetWordTooltipTitle(word, titleFormatter));

        if (word is IImage imageObject)
        {
            // For unknown words the image is set to null rather than left unset.
            builder.SetImage(isKnown ? imageObject.Image : null);   
        }

        return builder;
    }

    private static string GetWordTooltipTitle(IJapaneseWordWithMeaning word, TextFormatter titleFormatter = null)
    {
        // The title keeps furigana and is made non-breaking. Existing links, including any the
        // formatter adds, are removed before the kanji links are added, so links never nest.
        string title = word.ToDisplayString(withFurigana: true).NonBreaking();
        if (titleFormatter != null) title = titleFormatter.Format(title); 
        title = title.RemoveAllLinks();
        title = AddKanjiLinks(title);
        return title;
    }
    
    private static string AddKanjiLinks(string word)
    {
        StringBuilder builder = new StringBuilder();

        foreach (char character in word)
        {
            // Each kanji becomes its own link whose ID is the kanji, for example "猫" becomes a
            // link with ID "猫". All other characters are copied as-is.
            if (character.IsKanji())
            {
                string kanji = character.ToString();
                builder.Append(kanji.Link(kanji));
            }
            else
            {
                builder.Append(character);
            }
        }

        return builder.ToString();
    }

    private static string GetTooltipText(IJapaneseWordWithMeaning word, bool isKnown, FuriganaSaveDataHolder furiganaSaveData)
    {   
        // Unknown words show only the localized placeholder, with no meaning or conjugation
        // details.
        if (!isKnown)
        {
            return new LocalizedString(IDontKnowThisWordKey);
        }

        // Tooltip styling is stripped from the meaning before any extra lines are added.
        string text = word.Meaning.RemoveStyle(TextStyle.Tooltip);
        if (word is ConjugatedEntry conjugatedEntry)
        {
            // The conjugation type name is added on a new line in the Meaning style at 0.8 size.
            string type = conjugatedEntry.Type.Name.WithStyle(TextStyle.Meaning).Size(0.8f);
            text += "<br>" + type;

            if (conjugatedEntry.IsSameAsDictionaryForm)
                return text;
            // When the conjugated form differs from the dictionary form, the dictionary form is
            // shown in bold on top. It has furigana only if the save data says this word should.
            return $"{conjugatedEntry.DictionaryForm.ToDisplayString(furigana : furiganaSaveData.ShouldHaveFurigana(conjugatedEntry.WordDictionaryKey)).Bold()}<br>{text}";
        }
        
        return text;
    }
}
