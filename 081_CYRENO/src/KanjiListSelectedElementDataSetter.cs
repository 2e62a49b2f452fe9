/*
 * Copies the parent kanji list's selection into this object's data container every time the
 * selection is notified, including null selections.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(KanjiModelReactiveDataContainer))]
public class KanjiListSelectedElementDataSetter : MonoBehaviour
{
    private void Awake()
    {
        var data = GetComponent<KanjiModelReactiveDataContainer>();
        
        GetComponentInParent<KanjiListDataContainer>().SelectedElement.Subscribe(element =>
        {
            data.SetValue(element, false);
        }).AddTo(gameObject);
    }
}
