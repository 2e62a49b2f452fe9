/*
 * Shows one hanko slot: on each enable it reads the saved data and shows either the hanko image or
 * the locked object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HankoUnlockedDisplayView : MonoBehaviour
{
    [SerializeField] private HankoData _hanko;

    [SerializeField] private HankoSavedDataHolder _hankoSavedData;
    [SerializeField] private GameObject _lockedObject;
    [SerializeField] private Image _hankoImage;

    private void OnEnable()
    {
        RefreshView(_hanko);
    }

    private void RefreshView(HankoData hanko)
    {
        bool unlocked = _hankoSavedData.IsUnlocked(hanko);
        _lockedObject.SetActive(!unlocked);
        // The sprite is always assigned, but the image is disabled while the hanko is locked, so
        // only the locked object shows.
        _hankoImage.sprite = hanko.Image;
        _hankoImage.enabled = unlocked;
    }
}
