using Tools.Interfaces;
using UnityEngine;

namespace FeatureUnlock
{
    /// <summary>
    /// A part of the game that opens as the player goes on (the Kanjidex, the focus tests...). An
    /// optional feature is opened by the dev command only when asked for.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Feature Unlock/Feature")]
    public class FeatureData : ScriptableObject, IKey
    {
        [SerializeField] private string _key;
        [SerializeField] private bool _isOptional;

        public string Key => _key;
        public bool IsOptional => _isOptional;
    }
}
