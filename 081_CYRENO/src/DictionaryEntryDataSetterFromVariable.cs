/*
 * Copies the shared variable's current entry into the container on the same object each time this
 * component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class DictionaryEntryDataSetterFromVariable : MonoBehaviour
{
    [SerializeField] private DictionaryEntryVariable _variable;
    private void OnEnable()
    {
        // Only the value at enable time is copied; later changes to the variable are not followed.
        GetComponent<DictionaryEntryDataContainer>().SetValue(_variable.Value);
    }
}
