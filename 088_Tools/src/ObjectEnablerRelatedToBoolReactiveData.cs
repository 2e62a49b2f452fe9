/*
 * Mirrors a reactive boolean onto _object's active state. It reads the container set in
 * _reactiveData when that is enabled, and otherwise the nearest container on this object or its
 * parents.
 */
using UniRx;
using UnityEngine;

namespace Tools {
public class ObjectEnablerRelatedToBoolReactiveData : MonoBehaviour
{
    [SerializeField]
    private GameObject _object;
    [SerializeField]
    private Optional<ReactiveBoolDataContainer> _reactiveData;

    private void Awake()
    {
        (_reactiveData.Enabled ? _reactiveData.Value : GetComponentInParent<ReactiveBoolDataContainer>()).Property.Subscribe(show => _object.SetActive(show)).AddTo(gameObject);
    }
}
}
