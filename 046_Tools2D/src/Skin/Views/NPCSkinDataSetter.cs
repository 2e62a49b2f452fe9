/*
 * Sets the CharacterSkinDataContainer on the same object to the skin of a serialized NPCData,
 * once, in Awake.
 */
using UnityEngine;
using Tools;
using Tools2D.Skin;
using Tools2D.NPC;

namespace Tools2D.Skin.Views
{
    [RequireComponent(typeof(CharacterSkinDataContainer))]
    public class NPCSkinDataSetter : MonoBehaviour
    {
        [SerializeField] NPCData _npcData;

        void Awake()
        {
            GetComponent<CharacterSkinDataContainer>().SetValue( _npcData.GetSkin() );
        }
    }
}
