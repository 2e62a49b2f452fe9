/*
 * Asset holding one micro message prefab, used as a type key when the displayer reuses instances.
 */
using UnityEngine;

namespace MicroMessages
{
    [CreateAssetMenu(menuName = "Scriptables/MicroMessages/Blueprint")]
    public class MicroMessageBlueprint : ScriptableObject
    {
        [SerializeField]
        private GameObject _prefab;
        
        public GameObject GetPrefab()
        {
            return _prefab;
        }
    }
}
