/*
 * Unlocks a secret, plays a sound and starts particles when a kanji note is dropped on this
 * object. The note must carry SecretKey, or be an intruder whose image, word, reading or meaning
 * equals that of the dictionary entry looked up in Start. Drops without a dragged object or
 * without a note are ignored.
 */
using Japanese;
using Secrets;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelreRo
{
    [RequireComponent(typeof(AudioSource))]
    public class SukiNoteDropHandler : MonoBehaviour, IDropHandler
    {
        private const string SecretKey = "K00111";

        [SerializeField] SecretData _secret;
        [SerializeField] GameSound _sound;
        [SerializeField] SecretsSavedDataHolder _secretSavedData;
        [SerializeField] JapaneseWordDictionary _japaneseDictionary;
        [SerializeField] UIParticlesStarter _particle;
        
        private AudioSource _source;

        /// <summary>
        /// This is the dictionary entry for SecretKey. It is resolved in Start, so it is only
        /// available for drops after that.
        /// </summary>
        private DictionaryEntry _word;
        
        void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        private void Start()
        {
            _word = _japaneseDictionary.Get(SecretKey);
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.pointerDrag == null)
                return;

            var container = eventData.pointerDrag.GetComponentInParent<ModelContainer>();
            var note = container.GetValue<IKanjiNote>();
          
            if (note == null) 
                return;
            
            //secret
            if (note.Key == SecretKey)
            {
                Trigger();
                return;
            }
            

            // Intruder notes from the generator carry the key garbage rather than SecretKey, so an
            // intruder built from this entry is recognised by comparing its content instead.
            if (KanjiNoteExtensions.IsIntruder(note) 
                && (note is ImageKanjiNote imgNote && imgNote.Image == _word.Image
                || note is WordKanjiNote wrdNote && wrdNote.Text == _word.Word.Word
                || note is ReadingKanjiNote rdgNote && rdgNote.Text == _word.Word.Reading
                || note is MeaningKanjiNote mngNote && mngNote.Text == _word.Meaning)
                )
            {
                Trigger();
            }
        }

        void Trigger()
        {
            // Each qualifying drop triggers again, so a repeated drop unlocks, plays and emits
            // again.
            _secretSavedData.UnlockSecret(_secret, true);
            _source.PlayGameSound(_sound, true);
            _particle.Play();
        }
    }
}
