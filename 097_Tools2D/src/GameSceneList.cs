using System;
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
        [Serializable]
        public class GameScene
        {
            public string Path;
            public string Tag;
        }

        [SerializeField]
        private GameScene[] _scenes = new GameScene[0];

        /// <summary>
        /// Null for a scene that is not in the list.
        /// </summary>
        public string GetTag(string scenePath) => _scenes.FirstOrDefault(s => s.Path == scenePath)?.Tag;
    }
}
