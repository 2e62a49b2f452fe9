namespace PlatformToolkitHelper
{
    /// <summary>
    /// Platform Toolkit のユーザー属性キー。
    /// </summary>
    public static class PlatformToolkitAttributes
    {
        /// <summary>
        /// ユーザーの一意の識別子。
        /// </summary>
        public const string UserId = "userId";

        /// <summary>
        /// ユニークなユーザーハンドル。
        /// </summary>
        public const string UserHandle = "userHandle";
    }
}
