/*
 * In Awake, copies the skin from this object's NPC data into the first skin container on this
 * object or its children.
 */
using Tools;
using Tools2D.Skin;
using UnityEngine;

namespace Tools2D.NPC
{
    [RequireComponent(typeof(NPCDataContainer))]
    public class NPCSpriteAnimationsInitializer : MonoBehaviour
    {
        private void Awake()
        {
            GetComponentInChildren<CharacterSkinDataContainer>()
                .SetValue(GetComponent<NPCDataContainer>().GetData().GetSkin(), false);
        }
    }
}
