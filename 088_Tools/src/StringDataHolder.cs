/*
 * Asset holding a single serialized string set in the inspector.
 */
using UnityEngine;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Data/String")]
    public class StringDataHolder : StaticDataHolder<string>
    {

    }
}
