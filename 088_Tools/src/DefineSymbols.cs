/*
 * Holds the names of conditional-compilation symbols as string constants, so code that tests or
 * sets these symbols shares one spelling of each.
 */
namespace Tools
{
    public static class DefineSymbols
    {
        public const string Dev = "DEV";
        public const string Beta = "BETA";
        public const string Demo = "DEMO";
        public const string Itchio = "ITCHIO";
        public const string Steam = "STEAM";
        public const string CloudSave = "ENABLE_CLOUD_SAVE";
        public const string SwitchOpenAccountUser = "NN_ACCOUNT_OPENUSER_ENABLE";

        public const string UsePlatformToolkit = "USE_PLATFORM_TOOLKIT";
    }
}
