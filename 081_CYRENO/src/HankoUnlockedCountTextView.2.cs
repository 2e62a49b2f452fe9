/*
 * Shows how many hanko are unlocked, read again each time the object is enabled.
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
