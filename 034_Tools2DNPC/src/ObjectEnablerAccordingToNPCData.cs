/*
 * Shows or hides this object each time the NPC data in the nearest reactive container on it or a
 * parent changes.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.NPC
{
    public class ObjectEnablerAccordingToNPCData : MonoBehaviour
    {
        [SerializeField] private bool _activeWhenNull;
        private void Start()
        {
            GetComponentInParent<NPCReactiveDataContainer>()
                 .Property
                 .Subscribe(npc =>
                 {
                     // The object is active when null-ness matches the flag: with the flag set, it
                     // shows only while no NPC is assigned.
                     gameObject.SetActive(_activeWhenNull == (npc==null));
                 })
                 .AddTo(gameObject);
        }
    }
}
