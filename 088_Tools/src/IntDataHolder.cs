/*
 * Asset menu entry for an int data holder, with all behavior coming from StaticDataHolder<int>.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Data/Int")]
    public class IntDataHolder : StaticDataHolder<int>
    {
        
    }
}
