/*
 * Abstracts a key-value preference store with typed setters and getters for int, bool, string and
 * float, plus HasKey to check whether a key is present.
 */
namespace Tools
{
    public interface IPrefs
    {
        public void SetInt(string key, int value);
        public void SetBool(string key, bool value);
        public void SetString(string key, string value);
        public void SetFloat(string key, float value);

        public int GetInt(string key);
        public string GetString(string key);
        public float GetFloat(string key);
        public bool GetBool(string key);

        public bool HasKey(string key);
    }
}
