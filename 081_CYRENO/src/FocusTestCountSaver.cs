using UniRx;
using UnityEngine;

/// <summary>
/// Add this on your focus tests to store how many test have been completed.
/// </summary>
[RequireComponent(typeof(TestDataContainer))]
public class FocusTestCountSaver : MonoBehaviour
{

    [SerializeField] private FocusTestSavedDataHolder _focusTestSavedData;

    private void Start()
    {
        // Counts only tests finished while this object exists; the subscription is tied to the
        // GameObject's lifetime.
        GetComponent<TestDataContainer>().OnTestFinished
                                         .Subscribe(OnTestFinished)
                                         .AddTo(gameObject);
    }

    private void OnTestFinished(LanguageTest test)
    {
        // Tests other than focus tests are ignored, so they never touch the saved counts.
        if (test.IsFocusTest())
            _focusTestSavedData.FocusTestCompleted(test);
    }

}
