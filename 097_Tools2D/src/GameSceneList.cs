using System.Linq;
using UnityEngine;

namespace SceneTools
{
    /// <summary>
    /// The game's scenes, each with the short tag that saves store instead of the scene path.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Scenes/Game Scene List")]
    public class GameSceneList : ScriptableObject
    {
        [SerializeField]
        private SceneReferenceHolder[] _scenes = new SceneReferenceHolder[0];

        /// <summary>
        /// Null for a scene that is not in the list.
        /// </summary>
        public string GetTag(string scenePath) => _scenes.FirstOrDefault(s => s.Path == scenePath)?.Tag;

        /// <summary>
        /// Null for a tag that no scene has.
        /// </summary>
        public SceneReferenceHolder GetScene(string tag) => _scenes.FirstOrDefault(s => s.Tag == tag);

        public bool Exists(string tag) => _scenes.Any(s => s.Tag == tag);
    }
}
