/*
 * For each non-null dictionary entry of the enclosing container, colors the image by whether the
 * test result records a mistake on that entry. The colors are the shared correct and wrong colors.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TestResultElementAnswerIndicatorView : MonoBehaviour
{
	private Image _image;

	private TestDataContainer _testData;

	private void Awake()
	{
		_image = GetComponent<Image>();
		(from e in GetComponentInParent<DictionaryEntryDataContainer>().Property
			where e != null
			select e).Subscribe(RefreshView).AddTo(base.gameObject);
	}

	private void RefreshView(DictionaryEntry entry)
	{
		_image.color = GetColor(entry);
	}

	private Color GetColor(DictionaryEntry entry)
	{
		if (!IsWrong(entry))
		{
			return ColorConstants.Instance.CorrectColor;
		}
		return ColorConstants.Instance.WrongColor;
	}

	private bool IsWrong(DictionaryEntry entry)
	{
		LanguageTestResult testResult = GetTestResult();
		return testResult.MadeMistakeOn(entry);
	}

	/// <summary>
	/// Subclasses can override this to supply a result from elsewhere. The default finds the test
	/// container on first use.
	/// </summary>
	protected virtual LanguageTestResult GetTestResult()
	{
		if (_testData == null)
		{
			_testData = GetComponentInParent<TestDataContainer>();
		}
		return _testData.TestResult.Value;
	}
}
