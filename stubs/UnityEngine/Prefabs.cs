// Stand-in for the prefab assets of the project's folders: whoever plays the engine's part builds a
// prefab in code with Create (its children parented before their components are added), then
// registers it with Resources.Register or an Addressables key; Instantiate copies it into the scene.
namespace UnityEngine
{
	public static class Prefabs
	{
		public static GameObject Create(string name) => new GameObject(name) { IsAsset = true };
	}
}
