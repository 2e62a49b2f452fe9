/*
 * One string constant: the root of the scriptable-asset create menus.
 */
namespace Tools
{
	public static class Constants
	{
		public const string ScriptableAssetMenuPath = "Scriptables/";
	}
}
