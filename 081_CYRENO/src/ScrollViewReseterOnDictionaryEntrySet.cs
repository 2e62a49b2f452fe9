/*
 * Resets the required ScrollRect's vertical position each time the parent container's entry is
 * set, to the top (1) or the bottom (0) depending on _isInitPositionAtOne. The subscription exists
 * only while the component is enabled, and the SerialDisposable replaces it on each OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(ScrollRect))]
public class ScrollViewReseterOnDictionaryEntrySet : MonoBehaviour
{
    [SerializeField] private bool _isInitPositionAtOne;

    private DictionaryEntryDataContainer _data;
    private ScrollRect _scroll;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private float InitPositon => _isInitPositionAtOne ? 1 : 0;

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _scroll = GetComponent<ScrollRect>();
        _data = GetComponentInParent<DictionaryEntryDataContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.Property.Subscribe(_ => ResetScrollView());
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void ResetScrollView()
    {
        _scroll.verticalNormalizedPosition = InitPositon;
    }
}
