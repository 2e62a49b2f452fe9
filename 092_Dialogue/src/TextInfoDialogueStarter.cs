/*
 * Trigger that shows its texts on the manager's info screen; it does nothing while another
 * dialogue is running.
 */
using Tools;
using UnityEngine;

namespace Dialogue
{
	public class TextInfoDialogueStarter : MonoBehaviour, ITriggerable
	{
		[SerializeField] private GameText[] _texts;

		public bool HasNoEffect()
		{
			return false;
		}

		public void Trigger(GameObject source)
		{
			DialogueManager.Instance.DisplayTextInfo(_texts);
		}
	}
}
