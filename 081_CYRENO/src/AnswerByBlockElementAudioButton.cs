/*
 * Plays the Japanese audio of the element's current block on click, if the sentence-by-blocks
 * audio option is on, through the AudioSource found on a parent.
 */
using UITools;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
public class AnswerByBlockElementAudioButton : BasicButton
{
    [SerializeField] private JapaneseWordsDictionaries _dictionaries;
    
    private AudioSource _source;
    private AnswerByBlockElementDataContainer _data;

    private void Awake()
    {
        _source = GetComponentInParent<AudioSource>();
        _data = GetComponent<AnswerByBlockElementDataContainer>();
    }

    protected override void ClickAction()
    {
        if (!GameOptions.Instance.AudioWithSentenceByBlocks.Value)
            return;
        
        EmitSound();
    }

    private void EmitSound()
    {
        var block = _data.Block.Value;
        // Empty slots and muted blocks play nothing; a sound still playing is stopped first so
        // clips do not overlap.
        if(block == null || block.IsMuteBlock())
            return;
        var word = block.GetJapaneseWord(_dictionaries, true);
        if ( word == null) 
            return;
        
        if(_source.isPlaying)
            _source.Stop();
        
        word.PlayAudio(_source);
    }
}
