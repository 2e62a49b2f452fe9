/*
 * Copies the parent lesson's current topic into the sibling dictionary entry container, or null
 * when the topic is not a dictionary entry, so a previous entry does not linger.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(DictionaryEntryDataContainer))]
public sealed class LessonTopicDictionaryEntrySetter : MonoBehaviour
{
	private void Start()
	{
		DictionaryEntryDataContainer dataContainer = GetComponent<DictionaryEntryDataContainer>();

		GetComponentInParent<LessonDataContainer>().CurrentTopic.Subscribe(topic =>
		{
			if (topic is DictionaryEntry dictionaryEntry)
				dataContainer.SetValue(dictionaryEntry);
			else
				dataContainer.SetValue(null);
			
		}).AddTo(gameObject);
	}
}
