/*
 * A ScriptableObject asset that names the prefab for one kind of tooltip. TooltipDisplayer keys
 * its pool on this asset, so each blueprint yields a single reused instance.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Tooltips
{
    [CreateAssetMenu(menuName = "Scriptables/Tooltip/Blueprint")]
    [UsedImplicitly]
    public class TooltipBlueprint : ScriptableObject
    {
        [SerializeField] private GameObject _prefab;

        public GameObject GetPrefab()
        {
            return _prefab;
        }
    }
}
