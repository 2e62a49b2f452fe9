using UnityEngine;

namespace SceneTools
{
	/// <summary>
	/// Asset that names a scene by its path, and by the tag that saves store for it.
	/// </summary>
	public class SceneReferenceHolder : ScriptableObject, IScene
	{
		[SerializeField] private string _path;
		[SerializeField] private string _tag;

		public string Path => _path;
		public string Tag => _tag;
		public string ScenePath => _path;
	}
}
