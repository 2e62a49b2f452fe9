/*
 * Returns one random entry of the string array held by the assigned data asset, picking again on
 * every call.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    public class RandomStringSelectorFromArray : MonoBehaviour, IStringSelector
    {
        [SerializeField]
        private StringArrayDataHolder _data;
        
        public string SelectString() {
            return _data.Value.PickOneRandomElement();
        }
    }
}
