/*
 * Forwards the NPC of each lesson emitted by the sibling lesson container to the sibling NPC
 * container, passing null when the lesson is null.
 */
using UniRx;
using UnityEngine;
using Tools2D.NPC;

[RequireComponent(typeof(NPCReactiveDataContainer))]
[RequireComponent(typeof(LessonReactiveDataContainer))]
public class NPCDataSetterFromLesson : MonoBehaviour
{
	private void Awake()
	{
		NPCReactiveDataContainer npcData = GetComponent<NPCReactiveDataContainer>();
		
		GetComponent<LessonReactiveDataContainer>().Property.Subscribe(lesson =>
		{
			npcData.SetValue(lesson?.NPC);
		}).AddTo(gameObject);
	}
}
