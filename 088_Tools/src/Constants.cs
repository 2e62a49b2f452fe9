namespace Tools
{
    public static class Constants
    {
        /// <summary>
        /// Start of the asset menu paths, as the "Scriptables/..." literals used elsewhere.
        /// </summary>
        public const string ScriptableAssetMenuPath = "Scriptables/";
    }
}
