/*
 * Trigger target that unlocks one hanko and saves it, unless that hanko is already unlocked.
 */
using Tools;
using UnityEngine;

public class HankoUnlocker : MonoBehaviour, ITriggerable
{
    [SerializeField] private HankoData _hanko;
    [SerializeField] private HankoSavedDataHolder _savedData;

    /// <summary>
    /// True once the hanko is unlocked, so triggering again changes nothing.
    /// </summary>
    public bool HasNoEffect()
    {
        return _savedData.IsUnlocked(_hanko);
    }

    public void Trigger(GameObject source)
    {
        if (HasNoEffect())
        {
            return;
        }

        _savedData.Unlock(_hanko);
    }
}
