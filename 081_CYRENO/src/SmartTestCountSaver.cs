/*
 * Adds one to the saved smart-test count each time the test container on this object reports a
 * finished smart test; other test types are ignored.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TestDataContainer))]
public class SmartTestCountSaver : MonoBehaviour
{
    [SerializeField] private SmartTestSavedDataHolder _smartTestSavedData;

    void Start()
    {
        GetComponent<TestDataContainer>().OnTestFinished.Subscribe(OnTestFinished).AddTo(gameObject);
    }

    private void OnTestFinished(LanguageTest test)
    {
        if (test is SmartTest)
        {
            _smartTestSavedData.IncrementSmartTest(1);
        }
    }
}
