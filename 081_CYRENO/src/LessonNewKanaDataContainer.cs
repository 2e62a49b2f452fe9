/*
 * For each topic the parent lesson container emits, publishes the kana in that topic that the
 * saved word data has not unlocked yet. Topics that are not dictionary entries publish null.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using UniRx;
using UnityEngine;

public class LessonNewKanaDataContainer : MonoBehaviour
{
	public IReadOnlyReactiveProperty<List<Kana>> NewKanaProperty => _newKanaProperty;
	
	[SerializeField] private WordsSavedDataHolder _wordSavedData;
	private readonly ReactiveProperty<List<Kana>> _newKanaProperty = new ReactiveProperty<List<Kana>>();

	private LessonDataContainer _lessonDataContainer;
	
	
	private void Awake()
	{
		_lessonDataContainer = GetComponentInParent<LessonDataContainer>();
	}

	private void Start()
	{
		// Subscribing in Start means the parent container found in Awake has had its own Awake run
		// before any topic arrives.
		_lessonDataContainer.CurrentTopic.Subscribe(OnTopicChanged).AddTo(gameObject);
	}

	private void OnTopicChanged(ILessonTopic entry)
	{
		_newKanaProperty.Value = GetNewKanaFromCurrentEntry(entry);
	}
	
	private List<Kana> GetNewKanaFromCurrentEntry(ILessonTopic topic)
	{
		if (topic is DictionaryEntry dictionaryEntry)
		{
			List<string> alreadyUnlockedKana = new List<string>();
			alreadyUnlockedKana.AddRange(_wordSavedData.GetKanaUnlocked());
			alreadyUnlockedKana = alreadyUnlockedKana.Distinct().ToList();
			
			// For example, unique kana A and B with A already unlocked yields a list holding only
			// B.
			var newKanaList = dictionaryEntry.GetUniqueKanaList().Where(kana => !alreadyUnlockedKana.Contains(kana));

			return newKanaList.Select(kana => new Kana(kana)).ToList(); ;
		}

		return null;
	}
}
