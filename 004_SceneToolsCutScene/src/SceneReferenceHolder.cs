using UnityEngine;

namespace SceneTools
{
    /// <summary>
    /// An asset naming one scene: its path, as the loader loads it, and its tag, as saves remember it.
    /// </summary>
    public class SceneReferenceHolder : ScriptableObject, IScene
    {
        [SerializeField] private string _scenePath;
        [SerializeField] private string _tag;

        public string ScenePath => _scenePath;
        public string Tag => _tag;
    }
}
