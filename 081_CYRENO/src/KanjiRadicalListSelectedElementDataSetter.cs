/*
 * Copies the parent list's selected radical into this object's own radical container, so views
 * bound to that container always show the current selection.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(KanjiRadicalModelReactiveDataContainer))]
public class KanjiRadicalListSelectedElementDataSetter : MonoBehaviour
{
    void Awake()
    {
        var data = GetComponent<KanjiRadicalModelReactiveDataContainer>();
        GetComponentInParent<KanjiRadicalListDataContainer>().SelectedElement.Subscribe(element => 
        {
            data.SetValue(element, false);
        }).AddTo(gameObject);
    }
}
