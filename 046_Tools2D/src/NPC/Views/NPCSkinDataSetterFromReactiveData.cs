/*
 * Copies the skin of the NPC held by the parent NPCReactiveDataContainer into the
 * CharacterSkinDataContainer on the same object each time that property emits.
 */
using UnityEngine;
using UniRx;
using Tools2D.Skin;

namespace Tools2D.NPC.Views
{
    [UnityEngine.RequireComponent( typeof( CharacterSkinDataContainer ) )]
    public class NPCSkinDataSetterFromReactiveData : MonoBehaviour
    {
        CharacterSkinDataContainer _skinData;

        void Awake() {
            // Fetched before subscribing so that OnNpcChanged can use it.
            _skinData = GetComponent<CharacterSkinDataContainer>();
            GetComponentInParent<NPCReactiveDataContainer>()
                .Property
                .Subscribe( OnNpcChanged )
                .AddTo( gameObject );
        }

        void OnNpcChanged(NPCData npc)
        {
            // A null NPC clears the skin by passing null.
            _skinData.SetValue( npc == null ? null : npc.GetSkin() );
        }
    }
}
