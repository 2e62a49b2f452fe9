/*
 * Builds the shuffled kanji notes for each nonzero game step and stores them in the sibling
 * KanjiNotesDataContainer. For each step it reads the generation parameters from the config and
 * splits MaxElements into groups of two or three matching notes per word, plus intruder slots. It
 * then selects words from the word pool. Each matching word yields a word note plus linked
 * reading, meaning or image notes. Intruders are notes keyed as garbage, built from real words or
 * from fake readings.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MelreRo
{
    [RequireComponent(typeof(KanjiNotesDataContainer))]
    public class KanjiNotesGenerator : MonoBehaviour
    {
        /// <summary>
        /// This is the chance that a word gets two linked notes rather than three. It applies only
        /// when the parameters allow more than two matches per word.
        /// </summary>
        private const float TwoNotesProba = 0.7f;
        [SerializeField] GameConfig _config;
        [SerializeField] WordPool _wordPool;
        [SerializeField] Tools.IntReactiveVariable _currentStep;
        [SerializeField] private WordsSavedDataHolder _saveWords;
        KanjiNotesDataContainer _data;

        /// <summary>
        /// These are note type codes. GetPossibleNoteIndexes fills pools with them, and
        /// GenerateNoteFromIndex maps them back, turning any other value into a word note.
        /// </summary>
        private const int ReadingNoteIndex = 0;
        private const int MeaningNoteIndex = 1;
        private const int ImageKanjiNoteIndex = 2;
        private const int WordNoteIndex = 3;

        void Awake()
        {
            _data = GetComponent<KanjiNotesDataContainer>();
        }

        void Start()
        {
            // Step 0 is filtered out, so notes are generated for every other step value emitted.
            _currentStep.Property
                .Where(step => step != 0)
                .Subscribe(OnGameStepChanged)
                .AddTo(gameObject);
        }

        void OnGameStepChanged(int step)
        {
            var parameters = _config.GetStepParameters(step);
            var notes = GenerateNotes(parameters);
            _data.SetValue(notes);
        }

        IKanjiNote[] GenerateNotes(NotesGenerationParameters parameters)
        {
            var nNotesMax = parameters.MaxElements;

            // Integer Random.Range excludes its upper bound, hence the +1, so the intruder count
            // is 0 to MaxIntruders inclusive.
            var nIntruderMax = Random.Range(0, parameters.MaxIntruders + 1);

            var nNotesPossibleWithTwoPerWord = nNotesMax - nIntruderMax;
            var noteCounts = GenerateNoteCounts(nNotesPossibleWithTwoPerWord, parameters.AllowMoreThanTwoMatchesPerWord);

            // This works out to nIntruderMax = MaxElements - noteCounts.Sum(), so slots the
            // matching groups leave unfilled become intruders. Example: MaxElements 8 and 1
            // intruder drawn leave 7 slots. Counts [2,2,2] sum to 6, which gives 2 intruders.
            nIntruderMax += nNotesMax - nIntruderMax - noteCounts.Sum();
            // Fake-reading intruders are possible only when IntrudersNotNecessaryWords is set. The
            // rest must come from real words, and each of those needs its own selected word.
            var nIntruderNotRealWord = parameters.IntrudersNotNecessaryWords
                ? Random.Range(0, nIntruderMax + 1)
                : 0;
            var nIntruderRealWord = nIntruderMax - nIntruderNotRealWord;

            // Each matching group and each real-word intruder needs one word. If SelectWords
            // returns fewer, the last intruders, then groups, are dropped.
            var nWordRequired = noteCounts.Count() + nIntruderRealWord;

            var notes = new List<IKanjiNote>();
            var selectedWords = SelectWords(nWordRequired, parameters.UseComplexAlgo);

            // These fake-reading notes may number fewer than requested, because readings equal to
            // any selected word's reading are filtered out.
            var intruderNotRealWords = GenerateIntruderNotRealWord(selectedWords, nIntruderNotRealWord);
            notes.AddRange(intruderNotRealWords);

            var nWordMatching = noteCounts.Count();
            for (var i = 0; i < selectedWords.Count; i++)
            {
                var word = selectedWords[i];

                //first part, create a word and one or more linked notes
                if (i < nWordMatching)
                {
                    notes.AddRange(GetWordRelatedNotes(word, selectedWords, noteCounts[i]));
                    continue;
                }

                //second part, create "intruders" notes
                if (selectedWords.Any(w => w.Reading == word.Reading && w != word))
                    continue;

                notes.Add(GetRandomIntruderNote(word, selectedWords));
            }

            notes.Shuffle();

            return notes.ToArray();
        }

        IKanjiNote GetRandomIntruderNote(DictionaryEntry entry, List<DictionaryEntry> words)
        {
            // The intruder pool holds reading, word and meaning, plus image for image-eligible
            // entries. It keeps meaning even when the meaning equals the word.
            var possibleTypes = GetPossibleNoteIndexes(entry, words, true, false);
            var randomType = possibleTypes.PickOneRandomElement();

            return GenerateNoteFromIndex(entry, randomType, true);
        }

        IKanjiNote GenerateNoteFromIndex(DictionaryEntry entry, int index, bool isIntruder)
        {
            var entryKey = isIntruder ? "garbage" : entry.Key;    //to check that the same note isn't a match for several words
            if (index == ReadingNoteIndex) return new ReadingKanjiNote(entryKey, entry.Reading);
            if (index == MeaningNoteIndex) return new MeaningKanjiNote(entryKey, entry.Meaning, entry.Reading, entry.SecondaryReading);
            if (index == ImageKanjiNoteIndex) return new ImageKanjiNote(entryKey, entry.Image, entry.Reading, entry.SecondaryReading);
            return new WordKanjiNote(entryKey, entry.Word.Word, entry.Reading, entry.SecondaryReading);
        }

        IKanjiNote[] GenerateIntruderNotRealWord(List<DictionaryEntry> words, int count)
        {
            // All fake readings come from one randomly chosen selected word. Its Furigana is the
            // reading source, its Reading is the word, and the unlocked kana come from save data.
            var wordEntry = words.PickOneRandomElement();
            var reading = wordEntry.Furigana;
            var word = wordEntry.Reading;
            
            var intruderReadingNotes = FakeReadingGenerator
                .GetSimilarFakeReadings(reading, word, count, _saveWords.GetCharKanaUnlocked())
                .Where(r => !words.Any(w => w.Reading == r))
                .Select(r => new ReadingKanjiNote("garbage", r))
                .ToArray();
            return intruderReadingNotes;
        }

        List<IKanjiNote> GetWordRelatedNotes(DictionaryEntry entry, List<DictionaryEntry> otherWords, int count)
        {
            var relatedNotes = new List<IKanjiNote>();
            // Each group starts with the word note carrying the entry's real key, so a group of
            // count n adds n - 1 further notes picked from the pool.
            relatedNotes.Add(new WordKanjiNote(entry.Key, entry.Word.Word, entry.Word.Reading, entry.Word.SecondaryReading));

            // A count above 2 narrows the pool to reading plus one of image or meaning. Example:
            // count 3 on an image-eligible entry gives word, reading and image, or word, reading
            // and meaning.
            var matchableIndexes = GetPossibleNoteIndexes(entry, otherWords, false, count > 2);
            var notesIndex = matchableIndexes.PickNRandomElements(count - 1);

            for (var i = 0; i < notesIndex.Count; i++)
            {
                var noteIndex = notesIndex[i];
                relatedNotes.Add(GenerateNoteFromIndex(entry, noteIndex, false));
            }

            return relatedNotes;
        }

        List<int> GetPossibleNoteIndexes(DictionaryEntry entry, List<DictionaryEntry> otherWords, bool isIntruder, bool pickMoreThanTwo)
        {
            var hasIdenticalReading =
                otherWords.Any(w => w.Key != entry.Key && w.Reading == entry.Reading);
            var typePool = new List<int>();

            //reading
            typePool.Add(ReadingNoteIndex);

            //picture or meaning
            //-> picture
            if (entry.IsImageElligibleForTest)
            {
                //if more than two pair possible, we need at least 3 types with 2 of them corresponding to the same word
                if (pickMoreThanTwo)
                {
                    //here for safety, should not happen
                    if (entry.IsMeaningSameAsWord)
                    {
                        typePool.Add(ImageKanjiNoteIndex);
                    }
                    else
                    {
                        //no meaning, two picture
                        var addPicture = Random.Range(0, 2) == 0;
                        typePool.Add(addPicture ? ImageKanjiNoteIndex : MeaningNoteIndex);
                    }
                }
                else
                {
                    //one  or two pairs possible
                    typePool.Add(ImageKanjiNoteIndex);
                    typePool.Add(MeaningNoteIndex);
                }
            }
            else
            {
                //meaning
                typePool.Add(MeaningNoteIndex);
            }
            
            //word
            if (isIntruder)
            {
                typePool.Add(WordNoteIndex);
            }
            
            //meaning not possible
            if (entry.IsMeaningSameAsWord && !isIntruder)
            {
                // Meaning is removed after the pool is built, so a non-intruder whose meaning
                // equals its word gets no meaning note, whichever branch added it.
                typePool.Remove(MeaningNoteIndex);
            }

            return typePool;
        }

        List<DictionaryEntry> SelectWords(int totalWord, bool takeSimilarWords)
        {
            //get similar words
            if (takeSimilarWords)
            {
                // In similar-words mode, a random seed word is picked and then the closest related
                // pool words are found. They are judged against the unlocked kanji, or against all
                // kanji when none is unlocked yet.
                var w = _wordPool.Value.PickOneRandomElement();

                var allUnlockedKanjis = _saveWords.GetUnlockedKanjisDictionary();
                if (allUnlockedKanjis.Count == 0)
                    allUnlockedKanjis = _saveWords.GetAllKanjisDictionary();

                var selectedExamplWords = WordSimilarityFinderUtils.GetClosestRelatedWords(w, _wordPool.Value, totalWord, true, true, allUnlockedKanjis);

                return selectedExamplWords;
            }

            var selectedWords = new List<DictionaryEntry>();
            var shuffledIndexes = Tools.Utils.GenerateShuffledNumberList(_wordPool.Value.Length);

            var count = 0;
            foreach (var i in shuffledIndexes)
            {
                var word = _wordPool.Value[i];
                // In random mode, a word is rejected if its reading or written form matches one
                // already taken, so selected words never share either.
                if (selectedWords.Any(w => w != null && (w.Reading == word.Reading || w.Word.Word == (string)word.Word)))
                    continue;

                selectedWords.Add(word);
                count++;

                if (count == totalWord)
                    break;
            }

            return selectedWords;
        }

        List<int> GenerateNoteCounts(int nNotes, bool shouldBeRandom)
        {
            var noteCounts = new List<int>();
            int count = 0;
            // Groups of 2, or of 2 or 3 at random, are added until they fill nNotes. A leftover of
            // 1 is discarded, and a leftover of 2 after a 3 was drawn becomes a final 2. Example:
            // nNotes 5 with fixed 2s gives [2,2], and nNotes 0 or 1 gives an empty list.
            while (noteCounts.Sum() < nNotes)
            {
                var c = GenerateNoteCountForWord(shouldBeRandom);
                if (c + count <= nNotes)
                {
                    noteCounts.Add(c);
                    count += c;
                    if (count == nNotes)
                        break;
                }
                else
                {
                    var r = nNotes - count;
                    if (r == 1)
                        break;
                    c = r;
                    noteCounts.Add(c);
                    break;
                }
            }

            return noteCounts;
        }

        int GenerateNoteCountForWord(bool shouldBeRandom)
        {
            if (!shouldBeRandom)
                return 2;

            if (Random.value < TwoNotesProba)
                return 2;
            return 3;
        }
    }
}
