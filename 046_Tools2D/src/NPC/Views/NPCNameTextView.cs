/*
 * Shows the name of the NPC held by the parent NPCReactiveDataContainer as text, and refreshes it
 * each time that property emits.
 */
using UnityEngine;
using Tools;
using TextTools;
using UniRx;

namespace Tools2D.NPC.Views
{
	public class NPCNameTextView : BasicText
	{
        protected override void Awake() {
            base.Awake();
            GetComponentInParent<NPCReactiveDataContainer>().Property
                .Subscribe( (npc)=>{
                    // A null NPC or a null name is shown as an empty string.
                    RefreshView( npc?.Name );
                } )
                .AddTo( gameObject );
        }
        void RefreshView(GameText npcName) { 
            SetText( GetNameDisplay( npcName ) );
        }
        string GetNameDisplay(GameText npcName) { 
            if( npcName == null ) {
                return "";
            }
            return npcName.ToString();
        }
    }
}
