/*
 * Each time this object is enabled, copies the kanji held by the assigned variable into its data
 * container.
 */
using UnityEngine;

[RequireComponent(typeof(KanjiModelReactiveDataContainer))]
public class KanjiModelDataSetterFromVariable : MonoBehaviour
{
    [SerializeField] private KanjiModelVariable _variable;
    
    private void OnEnable()
    {
        GetComponent<KanjiModelReactiveDataContainer>().SetValue(_variable.Value, false);
    }
}
