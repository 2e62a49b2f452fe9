/*
 * Keeps the example sentence and dictionary entry containers on this object in step with the
 * current question of the enclosing test. A question carrying its own sentence supplies it
 * directly. Otherwise a random sentence is drawn for the question's dictionary entry, first
 * matching the conjugated word when the question has a conjugation form. A null question or a
 * topic that is not an entry clears both containers.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ExempleSentenceDataContainer))]
[RequireComponent(typeof(DictionaryEntryDataContainer))]
public class ExempleSentenceDataSetterFromTestQuestion : MonoBehaviour
{
	[SerializeField] ExempleSentencesDictionary _exempleSentences;

	private ExempleSentenceDataContainer _data;
	private TestDataContainer _testData;
	private DictionaryEntryDataContainer _dictionaryEntryData;

	private void Awake()
	{
		_data = GetComponent<ExempleSentenceDataContainer>();
		// GetComponentInParent also searches this object, so the test data may sit here or on any
		// ancestor.
		_testData = GetComponentInParent<TestDataContainer>();
		_dictionaryEntryData = GetComponent<DictionaryEntryDataContainer>();

		// Tied to this object's lifetime; a UniRx ReactiveProperty also pushes its current value
		// at subscription.
		_testData.CurrentQuestion.Subscribe(OnQuestionChanged).AddTo(gameObject);
	}

	private void OnQuestionChanged(TestQuestion testQuestion)
	{
		if(testQuestion == null)
		{
			_data.SetValue(null, false);
			_dictionaryEntryData.SetValue(null, false);
			return;
		}

		if(testQuestion is IExempleSentence exempleSentence)
		{
			SetExempleSentence(testQuestion, exempleSentence);
			return;
		}

		if(testQuestion.Topic is DictionaryEntry entry)
		{
			if(testQuestion is IConjugationFormData formData)
			{
				SetExempleSentenceFromEntry(entry, formData.ConjugationFormData);
				return;
			}

			SetExempleSentenceFromEntry(entry);
			return;
		}

		SetNoExempleSentence();
	}

	private void SetExempleSentence(TestQuestion testQuestion, IExempleSentence exempleSentence)
	{
		_data.SetValue(exempleSentence.ExempleSentence, false);
		_dictionaryEntryData.SetValue(testQuestion.Topic as DictionaryEntry, false);
	}

	private void SetExempleSentenceFromEntry(DictionaryEntry entry, ConjugationFormData conjugationForm = null)
    {
		ExempleSentence exempleSentence = null;

		if (conjugationForm != null)
		{
			var conjugatedWord = entry.ConjugableEntry.GetConjugatedWord(conjugationForm);
			exempleSentence = _exempleSentences.GetRandomExempleSentence(entry.Key, true, conjugatedWord);
		}

		// Also reached when the conjugated form has no matching sentence, falling back to any
		// sentence for the entry.
		if (exempleSentence == null)
        {
			exempleSentence = _exempleSentences.GetRandomExempleSentence(entry.Key, true);
		}

		_data.SetValue(exempleSentence, false);
		_dictionaryEntryData.SetValue(entry, false);
	}

	private void SetNoExempleSentence()
	{
		_data.SetValue(null, false);
		_dictionaryEntryData.SetValue(null, false);
	}
}
