using System.Linq;
using Tools;
using UnityEngine;

namespace MelreRo
{
    public class WordPoolGenerator : MonoBehaviour
    {
        [SerializeField] WordsSavedDataHolder _wordsSaveData;
        [SerializeField] JapaneseWordDictionary _allWords;
        [SerializeField] WordPool _wordPool;

        /// <summary>
        /// Filled in Awake so the pool is ready before other components read it in Start.
        /// </summary>
        void Awake()
        {
            FillPool();
        }

        void FillPool()
        {
            var candidates = GetCandidates();
            
            _wordPool.SetValue(candidates);
        }

        DictionaryEntry[] GetCandidates()
        {
            //only keep words with kanji; when no word is saved yet, take the whole dictionary without bonus words or words without meaning
            if (_wordsSaveData.WordCount == 0)
            {
                return _allWords.GetValues().Where(e => e.Word.HasKanji && !DictionaryEntry.IsBonus(e.Key) && !e.Meaning.IsNullOrEmpty()).ToArray();
            }

            return _wordsSaveData.GetWords().Where(e => e.Word.HasKanji).ToArray();
        }
    }
}
