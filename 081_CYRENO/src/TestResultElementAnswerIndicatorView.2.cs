/*
 * Colors the image with the wrong or correct color, depending on whether the test result records a
 * mistake on the parent's dictionary entry. The color is refreshed on each entry change, and null
 * entries are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class TestResultElementAnswerIndicatorView : MonoBehaviour
{
    private Image _image;
    private TestDataContainer _testData;

    private void Awake()
    {
        _image = GetComponent<Image>();

        GetComponentInParent<DictionaryEntryDataContainer>()
            .Property
            .Where(e => e != null)
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(DictionaryEntry entry)
    {
        _image.color = GetColor(entry);
    }

    private Color GetColor(DictionaryEntry entry)
    {
        return IsWrong(entry) ?
            ColorConstants.Instance.WrongColor :
            ColorConstants.Instance.CorrectColor;
    }

    private bool IsWrong(DictionaryEntry entry)
    {
        return GetTestResult()
            .MadeMistakeOn(entry);
    }

    /// <summary>
    /// Virtual, so a subclass can supply another result. The test container is looked up on the
    /// first call and then cached.
    /// </summary>
    protected virtual LanguageTestResult GetTestResult()
    {
        if(_testData == null)
        {
            _testData = GetComponentInParent<TestDataContainer>();
        }

        return _testData.TestResult.Value;
    }
}
