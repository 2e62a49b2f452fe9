/*
 * Asset that holds an array of body elements as static data.
 */
using Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Body Elements Array")]
    public class BodyElementArrayDataHolder : StaticDataHolder<BodyElement[]>
    {
    }
}
