/*
 * Asset holding a CharacterSkin as a runtime variable.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Skin/Character skin (runtime)")]
    public class CharacterSkinRuntimeDataHolder : RuntimeVariable<CharacterSkin>
    { 
    }
}
