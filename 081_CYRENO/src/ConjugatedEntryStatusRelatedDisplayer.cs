/*
 * Keeps this object in sync with the entry in the parent container, hiding it when there is no
 * entry and otherwise showing either the locked or the unlocked content according to the save
 * data.
 */
using UniRx;
using UnityEngine;

public class ConjugatedEntryStatusRelatedDisplayer : MonoBehaviour
{
    [SerializeField]
    GameObject              _lockedContent;
    
    [SerializeField]
    GameObject              _unlockedContent;
    
    [SerializeField]
    private ConjugationSaveDataHolder _saveData;

    /// <summary>
    /// AddTo ends the subscription when this GameObject is destroyed, so deactivating it through
    /// Show(false) does not stop updates.
    /// </summary>
    void Start() 
        => GetComponentInParent<ConjugatedEntryDataContainer>().Property
            .Subscribe(OnEntryChanged)
            .AddTo(gameObject);

    void OnEntryChanged(ConjugatedEntry conjugatedEntry)
    {
        if (conjugatedEntry is null)
        {
            Show(false);
            return;
        }
        
        Show(true);
        bool isUnlocked = _saveData.IsUnlocked(conjugatedEntry);
        // Exactly one of the two children is active afterwards.
        _lockedContent.SetActive(!isUnlocked);
        _unlockedContent.SetActive(isUnlocked);
    }
 
    void Show(bool show) 
        => gameObject.SetActive(show);
}
