/*
 * Sets this object's skin once, on Awake, from an NPC asset chosen in the Inspector.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    [RequireComponent(typeof(CharacterSkinDataContainer))]
    public class NPCSkinDataSetter : MonoBehaviour
    {
        /// <summary>
        /// This must be assigned, because Awake reads it without a null check.
        /// </summary>
        [SerializeField] private Tools2D.NPC.NPCData _npcData;
        
        private void Awake()
        {
            GetComponent<CharacterSkinDataContainer>()
                .SetValue(_npcData.GetSkin());
        }
    }
}
