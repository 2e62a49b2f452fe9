/*
 * Trigger target that unlocks and saves the assigned hanko; it reports no effect once that hanko
 * is already unlocked.
 */
using Tools;
using UnityEngine;

public class HankoUnlocker : MonoBehaviour, ITriggerable
{
    [SerializeField] private HankoData _hanko;
    [SerializeField] private HankoSavedDataHolder _savedData;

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
