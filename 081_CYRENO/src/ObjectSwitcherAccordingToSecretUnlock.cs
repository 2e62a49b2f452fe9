/*
 * Shows _completedObject when _form is unlocked in the saved data and _notCompletedObject
 * otherwise. Awake checks the current state; only while the form is still locked does it subscribe
 * to OnUnlocked, tied to the GameObject's lifetime, and switch once the matching form is reported.
 */
using Japanese;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal sealed class ObjectSwitcherAccordingToSecretUnlock : MonoBehaviour
{
    [SerializeField] private GameObject _notCompletedObject = null;
    [SerializeField] private GameObject _completedObject = null;
    [SerializeField] private UnlockableConjugationForm _form = null;
    [SerializeField] private ConjugationSaveDataHolder _savedData = null;

    private void Awake()
    {
        if (_savedData.IsUnlocked(_form))
        {
            Switch(true);
        }
        else
        {
            _savedData.OnUnlocked.Subscribe(form =>
            {
                if (form == _form)
                {
                    Switch(true);
                }
            }).AddTo(gameObject);
            
            Switch(false);
        }
    }

    private void Switch(bool hasWon)
    {
        _completedObject.SetActive(hasWon);
        _notCompletedObject.SetActive(!hasWon);
    }
}
