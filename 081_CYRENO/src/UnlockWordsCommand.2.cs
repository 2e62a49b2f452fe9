/*
 * A dev console command that unlocks words by key, by prefecture, by group inside a prefecture, or
 * all at once. Every unlocked word is also added to the learning due-date holder. Arguments are
 * read by position: "all", then "p index" with an optional "g index", and any other first argument
 * is taken as a word key.
 */
using System;
using System.Text;
using DevConsole;
using CYRENO.Data;
using MelreRo;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Unlock words")]
public class UnlockWordsCommand : ConsoleCommand
{
    private const string PrefectureArg = "p";
    private const string GroupArg = "g";
    
    [SerializeField] private WordsSavedDataHolder _saveWordData = null;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate = null;
    [SerializeField] private LessonDataList _gameLessons = null;
    [SerializeField] private JapaneseWordDictionary _dictionary = null;
    public override string Help
    {
        get => 
            new StringBuilder()
                .AppendLine("Unlock the given words. Can unlock words per key, prefecture or group.")
                .AppendLine("To unlock a specific word: "+CommandWord + " wordKey")
                .AppendLine("To unlock all the words from a prefecture: "+CommandWord + " p pIndex")
                .AppendLine("To unlock all the words from a group inside a prefecture: "+CommandWord + $" {PrefectureArg} pIndex {GroupArg} gIndex")
                .AppendLine("To unlock all the words of the game: "+CommandWord + " all")
                .ToString();
    }

    /// <summary>
    /// Examples: ["p","2"] unlocks all of prefecture 2 and ["p","2","g","1"] only group 1 of it.
    /// ["p","2","g"] has only three arguments and so unlocks the whole prefecture. A non-numeric
    /// index returns CANT_FIND.
    /// </summary>
    public override int Process(string[] args)
    {
        if (args == null) 
            return FAILED_ARGS;
        
        int nArgs = args.Length;
        if (nArgs < 1) 
            return FAILED_ARGS;
        
        if (args[0] == "all")
        {
            UnlockAllTheWords();
            return SUCCESS;
        }
        
        if (IsPrefectureArg(args[0]))
        {
            if(nArgs < 2) 
                return FAILED_ARGS;
            
            if(!int.TryParse(args[1], out int prefectureIndex))
                return CANT_FIND;
            
            // The group branch needs four arguments with "g" third. Otherwise
            // GetAllWordsFromPrefecture is called with a null group.
            if (nArgs >= 4 && IsGroupArg(args[2]))
            {
                if(!int.TryParse(args[3], out int groupIndex))
                    return CANT_FIND;

                var wordPerGroup = _dictionary.GetAllWordsFromPrefecture(prefectureIndex, groupIndex);
                foreach (var keyAndWord in wordPerGroup)
                {
                    // Both holders are saved after each word in the prefecture branches.
                    _saveWordData.UnlockWord(keyAndWord.Key, false);
                    _saveWordData.Save();
                    _wordsDueDate.AddNewWord(keyAndWord.Key, false);
                    _wordsDueDate.Save();
                }
            }
            else
            {
                var words = _dictionary.GetAllWordsFromPrefecture(prefectureIndex, null);
                foreach (var keyAndWord in words)
                {
                    _saveWordData.UnlockWord(keyAndWord.Key, false);
                    _saveWordData.Save();
                    _wordsDueDate.AddNewWord(keyAndWord.Key, false);
                    _wordsDueDate.Save();
                }
            }
        }
        else
        {
            // A key missing from the dictionary returns CANT_FIND. Otherwise the holder calls use
            // their default save argument.
            var key = args[0];
            if(!_dictionary.Contains(key))
                return CANT_FIND;
                
            _saveWordData.UnlockWord(key);
            _wordsDueDate.AddNewWord(key);
        }
        
        return SUCCESS;
    }

    /// <summary>
    /// Words and due dates are added with save false, then both holders are saved once at the end.
    /// </summary>
    private void UnlockAllTheWords()
    {
        // Only word lessons contribute words; other lesson types are skipped.
        foreach (var gameLesson in _gameLessons.Value)
        {
            if (gameLesson is WordLessonData wordLesson)
            {
                UnlockWordsFromLesson(wordLesson, false);
            }
        }
        
        _saveWordData.Save();
        _wordsDueDate.Save();
    }
    
    /// <summary>
    /// The save flag is passed to every per-word call and also triggers a final save of both
    /// holders.
    /// </summary>
    private void UnlockWordsFromLesson(WordLessonData wordLesson, bool save)
    {
        foreach (var item in _dictionary.GetWordsFromLesson(wordLesson))
        {
            _saveWordData.UnlockWord(item.Key, save);
            _wordsDueDate.AddNewWord(item.Key, save);
        }

        if (save)
        {
            _saveWordData.Save();
            _wordsDueDate.Save();
        }
    }

    /// <summary>
    /// Exact, case-sensitive comparison, so "P" is treated as a word key rather than the prefecture
    /// switch.
    /// </summary>
    private bool IsPrefectureArg(string arg) => PrefectureArg == arg;
    private bool IsGroupArg(string arg) => GroupArg == arg;
}
