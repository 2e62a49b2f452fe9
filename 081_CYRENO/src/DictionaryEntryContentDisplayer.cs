/*
 * Shows its content whenever the container on the same object holds an entry and hides it when the
 * value is null.
 */
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class DictionaryEntryContentDisplayer : WidgetWithContent
{
    private void Awake()
    {
        GetComponent<DictionaryEntryDataContainer>()
        .Property
        .Subscribe(e => Show(e != null))
        .AddTo(gameObject);
    }
}
