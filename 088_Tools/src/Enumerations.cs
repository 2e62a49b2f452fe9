/*
 * Declares the DataType enum of four value kinds and DefineSymbols, a set of string constants for
 * build symbol names.
 */
namespace Tools
{
	public enum DataType
	{
		String,
		Boolean,
		Float,
		Int
	}

	public static class DefineSymbols
    {
        public const string Dev = "DEV";
        public const string Beta = "BETA";
        public const string Demo = "DEMO";
        public const string Itchio = "ITCHIO";
        public const string Steam = "STEAM";
        public const string CloudSave = "ENABLE_CLOUD_SAVE";
    }
}
