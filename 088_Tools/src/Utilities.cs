/*
 * Holds culture name constants, an HTTP success code, and three small interfaces: IPrefs for typed
 * key-value storage with a key check, IRefreshable with one Refresh call, and IScoreUploader for
 * sending an integer score.
 */
namespace Tools
{
	public static class CultureNames
	{
		public const string EnglishUS = "en-US";
		public const string French = "fr-FR";
		public const string Korean = "ko-KR";
		public const string Japanese = "ja-JP";
		public const string SimplifiedChinese = "zh-CN";
		public const string TraditionalChinese = "zh-TW";
	}

	public static class HTTPCodes
	{
		public const int Success = 200;
	}

	public interface IPrefs
	{
		void SetInt(string key, int value);
		void SetBool(string key, bool value);
		void SetString(string key, string value);
		void SetFloat(string key, float value);
		int GetInt(string key);
		string GetString(string key);
		float GetFloat(string key);
		bool GetBool(string key);
		bool HasKey(string key);
	}

	public interface IRefreshable
	{
		void Refresh();
	}

	public interface IScoreUploader
	{
		void UploadScore(int score);
	}
}
