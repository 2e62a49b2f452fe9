/*
 * Asset that holds a currency's display symbol, set in the inspector.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Currency")]
    public class Currency : ScriptableObject
    {
        [SerializeField]
        private string _symbol;

        public string Symbol => _symbol;
    }
}
