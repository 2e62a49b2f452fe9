/*
 * Lesson asset tied to a scene, with an explicit key, a description text and the scene's path,
 * which LessonDataList.GetLessonFromScene compares against.
 */
namespace Main
{
    using SceneTools;
    using Tools;
    using Tools.Interfaces;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Scriptables/Lessons/Scene Lessons")]
    public class SceneRelatedLessonData : LessonData, IDescription
    {
        [SerializeField] private string _key;
        [SerializeField] private SceneReferenceHolder _scene;
        [SerializeField] private GameText _description;

        public string ScenePath => _scene.Path;
        public override string Key => _key;
        public string Description => _description;
    }
}
