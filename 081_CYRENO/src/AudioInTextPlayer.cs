/*
 * Plays audio when the player clicks a TextMeshPro link whose ID has the form audio:category:key.
 * The sibling TMPLinkSelector reports clicks, OnLinkClicked splits the ID on colons, and PlayAudio
 * routes the key by category. Kana keys go straight to KanaAudioUtils, while the other five
 * categories look up an IGameText in one of the serialized dictionaries and let it play itself.
 * Every sound goes through the AudioSource found in Awake, so Awake must run before any click.
 */
using System;
using InputSystemTools.Views;
using Japanese;
using Tools;
using Tools.Interfaces;
using TMPro;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMPLinkSelector))]
public class AudioInTextPlayer : MonoBehaviour
{
    private const string AudioTag = "audio";
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private ExempleSentencesDictionary _exempleSentences;
    [SerializeField] private GameTextDictionaryVariable _japaneseTexts;
    [SerializeField] private ConjugatedEntriesDictionaryVariable _adjectives;
    [SerializeField] private ConjugatedEntriesDictionaryVariable _verbs;
    private AudioSource _source;

    void Awake()
    {
        // GetComponentInParent also checks this GameObject first, so the source may sit here or on
        // any ancestor.
        _source = GetComponentInParent<AudioSource>();
    }

    void Start()
    {
        GetComponent<TMPLinkSelector>().OnLinkClicked
            .Subscribe(OnLinkClicked).AddTo(gameObject);
    }

    private void OnLinkClicked(TMPLinkClickInfo selectionInfo)
    {
        TMP_LinkInfo linkInfo = selectionInfo.LinkInfo;
        // An ID such as audio:verb:someKey splits into three parts: the tag, the category and the
        // key.
        string[] linkId = linkInfo.GetLinkID().Split(':');
        if (!linkId.IsNullOrEmpty() && linkId[0] == AudioTag)
        {
            PlayAudio(linkId[1], linkId[2]);
        }
    }

    private void PlayAudio(string category, string key)
    {
        // A category that matches none of the cases plays nothing.
        switch (category)
        {
            case "kana":
                KanaAudioUtils.PlayRomanjiSound(key, _source);
                break;
            case "w":
                PlayGameTextAudio(_dictionary.Get(key));
                break;
            case "japaneseText":
                PlayGameTextAudio(_japaneseTexts.GetText(key));
                break;
            case "sentence":
                PlayGameTextAudio(_exempleSentences.Get(key));
                break;
            case "adjective":
                PlayGameTextAudio(_adjectives.Get(key));
                break;
            case "verb":
                PlayGameTextAudio(_verbs.Get(key));
                break;
        }
    }

    private void PlayGameTextAudio(IGameText gameText)
    {
        // A null text plays nothing, whichever lookup produced it.
        if (gameText == null)
        {
            return;
        }
        
        gameText.PlayAudio(_source);
    }
}
