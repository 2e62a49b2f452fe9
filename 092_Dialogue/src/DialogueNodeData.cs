/*
 * Dialogue node asset: a list of texts, an optional hint, an answer type, and answers that point
 * to further nodes, forming a graph. Nodes can also be built at runtime from bare texts.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using UnityEngine;

namespace Dialogue
{
	[CreateAssetMenu(menuName = "Scriptables/Dialogues/DialogueData")]
	public class DialogueNodeData : ScriptableObject
	{
		[SerializeField] private GameText[] _texts;
		
		[SerializeField] private Optional<GameText> _hint;
		
		[SerializeField] [Tooltip("Can be null")] private AnswerType _answerType;
		[SerializeField] private bool _randomizeAnswersOrder;
		[SerializeField] private DialogueAnswer[] _answers;


		public int NText => _texts != null ? _texts.Length : 0;
		/// <summary>
		/// With randomizing on, each call returns a freshly shuffled copy; otherwise it returns the
		/// serialized array itself, so changes to it alter the node.
		/// </summary>
		public DialogueAnswer[] GetAnswers()
		{
			if (_randomizeAnswersOrder)
			{
				DialogueAnswer[] shuffledAnswers = _answers.ToArray();
				shuffledAnswers.Shuffle();
				return shuffledAnswers;
			}

			return _answers;
		}

		public override string ToString()
		{
			return name;
		}

		public GameText GetText(int index)
		{
			return _texts[index];
		}

		public GameText[] GetTexts()
		{
			return _texts;
		}
		
		public int NAnswers => _answers != null ? _answers.Length : 0;
		public AnswerType AnswerType => _answerType;

		/// <summary>
		/// A hint counts only when it is enabled, non-null and has non-empty text.
		/// </summary>
		public bool HasHint()
		{
			return _hint.Enabled && _hint.Value != null &&  !_hint.Value.ToString().IsNullOrEmpty();
		}

		public GameText GetHint()
		{
			return _hint.Value;
		}

		/// <summary>
		/// Depth-first search over both the main and the secondary next nodes; the visited list
		/// keeps cycles from looping, and a node asked about itself returns true at once.
		/// </summary>
		public bool ContainsNode(DialogueNodeData node)
		{
			return ContainsNode(node, new List<DialogueNodeData>());
		}
		

		private bool ContainsNode(DialogueNodeData node, List<DialogueNodeData> visitedNodes)
		{
			if (this == node)
			{
				return true;
			}

			foreach (DialogueAnswer answer in _answers)
			{
				DialogueNodeData nextNode = answer.GetNextDialogue();
				if (!visitedNodes.Contains(nextNode))
				{
					visitedNodes.Add(nextNode);
					if (nextNode != null && nextNode.ContainsNode(node, visitedNodes))
					{
						return true;
					}
				}

				nextNode = answer.GetSecondaryDialogue();
				if (!visitedNodes.Contains(nextNode))
				{
					visitedNodes.Add(nextNode);
					if (nextNode != null && nextNode.ContainsNode(node, visitedNodes))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The node gets only texts: no answers, no hint and no answer type.
		/// </summary>
		public static DialogueNodeData FromGameTexts(GameText[] gameTexts)
		{
			DialogueNodeData dialogue = CreateInstance<DialogueNodeData>();
			dialogue._texts = gameTexts;

			return dialogue;
		}
	}
}
