/*
 * Picks a random kanji from the saved unlocked collection and returns it as a string.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

public class RandomKanjiSelector : MonoBehaviour, IStringSelector
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    public string SelectString()
    {
        return _wordSavedData.KanjiUnlockedReactiveCollection.PickOneRandomElement().ToString();
    }
}
