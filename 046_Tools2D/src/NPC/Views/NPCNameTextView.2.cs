/*
 * Shows the current NPC's name from a parent reactive container and updates the text whenever that
 * NPC changes.
 */
using UnityEngine;
using UniRx;
using Tools;
using TextTools;

namespace Tools2D.NPC.Views
{
	public class NPCNameTextView : BasicText
	{
		protected override void Awake()
		{
			base.Awake();

			// The subscription is tied to this GameObject, so it ends when the object is
			// destroyed.
			GetComponentInParent<NPCReactiveDataContainer>()
				.Property
				.Subscribe(npc =>
				{
					RefreshView(npc?.Name);
				})
				.AddTo(gameObject);
		}

		private void RefreshView(GameText npcName)
		{
			SetText(GetNameDisplay(npcName));
		}

		private string GetNameDisplay(GameText npcName)
		{
			// A missing NPC or name shows empty text.
			if (npcName == null)
			{
				return "";
			}
			
			return npcName.ToString();
		}
	}
}
