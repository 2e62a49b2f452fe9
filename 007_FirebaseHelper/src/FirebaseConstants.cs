namespace FirebaseHelper
{
    /// <summary> Constants of FirebaseHelper </summary>
    public static class FirebaseConstants
    {
        /// <summary> Scripting define symbol that enables Firebase. </summary>
        public const string DefineSymbol = "FIREBASE";
    }
}
