/*
 * Asset describing one minigame: its save key, image, display name, scene path, whether it is
 * optional, and which direction of score counts as best.
 */
using Tools;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/Minigame")]
    public class MinigameData : ScriptableObject
    {
        /// <summary>
        /// Used for list lookup, save entries and analytics event names.
        /// </summary>
        [SerializeField] private string _key;
        [SerializeField] private Sprite _image;
        [SerializeField] private SceneTools.SceneReferenceHolder _scene;
        [SerializeField] private GameText _name;
        [SerializeField] private bool _isOptional;
        /// <summary>
        /// Defaults to true. False makes lower scores the best in the save holder's comparisons.
        /// </summary>
        [SerializeField] private bool _isHigherScoreBest = true;

        public string Key => _key;
        public Sprite Image => _image;

        public GameText Name => _name;
        public string ScenePath => _scene.Path;

        public bool IsOptional => _isOptional;
        public bool IsHigherScoreBest => _isHigherScoreBest;
    }

    /// <summary>
    /// Concrete subclass binding ReactivePropertyDataContainer to MinigameData. It adds no members.
    /// </summary>
    public class MinigameDataContainer : ReactivePropertyDataContainer<MinigameData>
    {

    }
}
