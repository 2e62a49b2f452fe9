/*
 * Asset holding a serialized string array set in the inspector.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Data/String Array")]
    public class StringArrayDataHolder : StaticDataHolder<string[]>
    {
    }
}
