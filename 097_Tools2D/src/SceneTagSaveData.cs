using UnityEngine;

namespace SceneTools
{
    /// <summary>
    /// The save asset holding the tag of the scene the player is in. The built files only hold it
    /// as a serialized field; its save members come with the files that call them.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Scene Tag")]
    public class SceneTagSaveData : ScriptableObject
    {
    }
}
