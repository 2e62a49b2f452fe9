/*
 * Empty asset type; each created asset is told apart only by its reference.
 */
using UnityEngine;

namespace Dialogue
{
	[CreateAssetMenu(menuName = "Scriptables/Dialogues/Answer Type")]
	public class AnswerType : ScriptableObject
	{
	}
}
