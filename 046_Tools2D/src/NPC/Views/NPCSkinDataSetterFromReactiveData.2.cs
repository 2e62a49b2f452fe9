/*
 * Copies the skin of the NPC held by a parent reactive container into this object's skin
 * container, and does so again on every NPC change.
 */
using Tools;
using Tools2D.NPC;
using Tools2D.Skin;
using UniRx;
using UnityEngine;

namespace Tools2D.NPC.Views
{
	[RequireComponent(typeof(CharacterSkinDataContainer))]
	public class NPCSkinDataSetterFromReactiveData : MonoBehaviour
	{
		private CharacterSkinDataContainer _skinData;

		private void Awake()
		{
			_skinData = GetComponent<CharacterSkinDataContainer>();

			GetComponentInParent<NPCReactiveDataContainer>()
				.Property
				.Subscribe(OnNpcChanged)
				.AddTo(gameObject);
		}

		private void OnNpcChanged(NPCData npc)
		{
			// A null NPC clears the skin by passing null.
			_skinData.SetValue(npc == null ? null : npc.GetSkin());
		}
	}
}
