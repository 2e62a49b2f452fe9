/*
 * Returns the text of a random element from the unlocked-kanji collection held by the words save
 * data.
 */
using System;
using Tools;
using Tools.Interfaces;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomKanjiSelector : MonoBehaviour, IStringSelector
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    public string SelectString()
    {
        return _wordSavedData.KanjiUnlockedReactiveCollection.PickOneRandomElement().ToString();
    }
}
