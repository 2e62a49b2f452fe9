/*
 * Asset holding one popup prefab; the displayer also uses it as the key for cached instances.
 */
using UnityEngine;

namespace Popups
{
    [CreateAssetMenu(menuName = "Scriptables/Popups/Popup Blueprint"), ]
    public class PopupBlueprint : ScriptableObject
    {
        [SerializeField] private GameObject _popupPrefab;

        public GameObject GetPrefab() => _popupPrefab;
    }
}
