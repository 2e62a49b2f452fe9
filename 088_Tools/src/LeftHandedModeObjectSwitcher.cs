/*
 * Shows exactly one of two objects according to the LeftHandedMode option, and switches them
 * whenever the option changes.
 */
using UniRx;
using UnityEngine;

namespace Tools {
public class LeftHandedModeObjectSwitcher : MonoBehaviour
{
    [SerializeField]
    private GameObject _rightHanded;
    [SerializeField]
    private GameObject _leftHanded;

    private void Start()
    {
        // The current value arrives on subscribe, so the matching object is shown from Start
        // onward.
        AccessibilityOptions.Instance.LeftHandedMode.Property.Subscribe(OnLeftHandedModeChanged).AddTo(gameObject);
    }

    private void OnLeftHandedModeChanged(bool isLeftHanded)
    {
        _rightHanded.SetActive(!isLeftHanded);
        _leftHanded.SetActive(isLeftHanded);
    }
}
}
