/*
 * Pushes each non-null result from the shared result variable into the summary container on this
 * object, so the summary shows the latest result.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TestSummaryDataContainer))]
public class TestSummaryDataSetterFromVariable : MonoBehaviour
{
    [SerializeField] private LanguageTestResultVariable _resultVariable;

    private TestSummaryDataContainer _data;

    private void Awake()
    {
        _data = GetComponent<TestSummaryDataContainer>();
    }

    private void Start()
    {
        _resultVariable.Property.Where(d => d != null).Subscribe(result =>
        {
            _data.SetResult(result);
        }).AddTo(gameObject);
    }
}
