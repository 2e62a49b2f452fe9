using UnityEngine;

namespace SceneTools
{
	/// <summary>
	/// Asset that names a scene by its path.
	/// </summary>
	public class SceneReferenceHolder : ScriptableObject
	{
		[SerializeField] private string _path;

		public string Path => _path;
	}
}
