/*
 * Writes the number of unlocked hanko keys into this text each time the object is enabled.
 */
using TextTools;
using UnityEngine;

public class HankoUnlockedCountTextView : BasicText
{
    [SerializeField] private HankoSavedDataHolder _savedData;

    private void OnEnable()
    {
        SetText(_savedData.Count.ToString());
    }
}
