using System.Linq;
using UnityEngine;

namespace SceneTools
{
    /// <summary>
    /// The game's scenes, found by tag or by path.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Scene/Game Scene List")]
    public class GameSceneList : ScriptableObject
    {
        [SerializeField] private SceneReferenceHolder[] _scenes;

        /// <summary>
        /// Null when no scene has the tag.
        /// </summary>
        public SceneReferenceHolder GetScene(string tag)
        {
            return _scenes.FirstOrDefault(scene => scene.Tag == tag);
        }

        /// <summary>
        /// Null when no scene has the path.
        /// </summary>
        public string GetTag(string scenePath)
        {
            return _scenes.Where(scene => scene.ScenePath == scenePath).Select(scene => scene.Tag).FirstOrDefault();
        }
    }
}
