/*
 * Shows one hanko as either unlocked or locked, checked only when the object is enabled.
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

    /// <summary>
    /// The sprite is always assigned but is drawn only when the hanko is unlocked. Otherwise the
    /// locked object is shown instead.
    /// </summary>
    private void RefreshView(HankoData hanko)
    {
        bool isUnlocked = _hankoSavedData.IsUnlocked(hanko);

        _lockedObject.SetActive(!isUnlocked);
        _hankoImage.sprite = hanko.Image;
        _hankoImage.enabled = isUnlocked;
    }
}
