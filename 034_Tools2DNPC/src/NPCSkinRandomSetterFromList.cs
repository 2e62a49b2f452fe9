/*
 * At Start, draws one random NPC per skin container from the list and gives each container either
 * that NPC's skin or null.
 */
using System;
using Tools;
using Tools2D.Skin;
using UnityEngine;

namespace Tools2D.NPC
{
    public class NPCSkinRandomSetterFromList : MonoBehaviour
    {
        [SerializeField] private NPCDataList _list;
        [SerializeField] private CharacterSkinDataContainer[] _dataContainers;
        /// <summary>
        /// This is the chance that a slot stays empty, so about 1 − value of slots get a skin.
        /// </summary>
        [SerializeField][Range(0f,1f)] private float _emptyProbability=0.5f;

        private void Start()
        {
            FillWithRandomNPCs();
        }

        private void FillWithRandomNPCs()
        {
          
            var length = _dataContainers.Length;
            NPCData[] npcs=_list.Value.PickNRandomElements(length);
            for(int i=0;i<length;i++)
            {
                // With the probability at 0.5, a roll of 0.3 falls below it and gives null, while
                // a roll of 0.7 gives the skin.
                if (UnityEngine.Random.Range(0f, 1f) >= _emptyProbability)
                {
                    _dataContainers[i].SetValue(npcs[i].GetSkin(), false);
                }
                else
                {
                    _dataContainers[i].SetValue(null, false);
                }
            }
        }
    }
}
