/*
 * Implements IPrefs by sending each get, set and has-key call either to Unity's PlayerPrefs or to
 * a file-backed LocalPrefsStorageService. IsUsingPlayerPrefs makes that choice on every call.
 * Because it returns true, the PlayerPrefs branch is the one taken. On that side, booleans are
 * kept as the ints 1 and 0, written by SetBool and read by GetBool.
 */
using UnityEngine;

namespace Tools
{

    /// <summary>
    /// // Switch by using playerPrefs or custom crypted config
    /// </summary>
    public class LocalPrefs: IPrefs
    {
        static LocalPrefs _instance;

        public static LocalPrefs Instance => _instance ??= new LocalPrefs();

        private static bool IsUsingPlayerPrefs()
        {
            return true;
        }

        private LocalPrefsStorageService _storageService = new LocalPrefsStorageService();


        public LocalPrefs()
        {
            Init();
        }

        public void Init()
        {
            // When PlayerPrefs is in use, Init keeps the storage service built by the field
            // initializer. Otherwise it replaces it with a fresh one, whose constructor loads the
            // prefs file again.
            if (IsUsingPlayerPrefs())
                return;

            _storageService = new LocalPrefsStorageService();
        }


        public bool GetBool(string key)
        {
            if (IsUsingPlayerPrefs())
            {
                // Because of the HasKey check, a missing key reads as false. Any stored int other
                // than 1 also reads as false, so a stored 2 gives false.
                return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 1;
            }
            else
            {
               return _storageService.GetBool(key);
            }
        }

        public float GetFloat(string key)
        {
            if (IsUsingPlayerPrefs())
                return PlayerPrefs.GetFloat(key);
            else
                return _storageService.GetFloat(key);
        }

        public int GetInt(string key)
        {
            if (IsUsingPlayerPrefs())
                return PlayerPrefs.GetInt(key);
            else
                return _storageService.GetInt(key);
        }

        public string GetString(string key)
        {
            if (IsUsingPlayerPrefs())
                return PlayerPrefs.GetString(key);
            else
                return _storageService.GetString(key);
        }


        public void SetBool(string key, bool value)
        {
            if (IsUsingPlayerPrefs())
            {
                // Stores true as 1 and false as 0, the encoding that GetBool reads back.
                PlayerPrefs.SetInt(key, value ? 1 : 0);
            }
            else
            {
                _storageService.SetBool(key, value);

            }
        }


        public void SetFloat(string key, float value)
        {
            if (IsUsingPlayerPrefs())
                PlayerPrefs.SetFloat(key, value);
            else
                _storageService.SetFloat(key, value);
        }


        public void SetInt(string key, int value)
        {
            if (IsUsingPlayerPrefs())
                PlayerPrefs.SetInt(key, value);
            else
                _storageService.SetInt(key, value);
        }

        public void SetString(string key, string value)
        {
            if (IsUsingPlayerPrefs())
                PlayerPrefs.SetString(key, value);
            else
                _storageService.SetString(key, value);
        }


        public bool HasKey(string key)
        {
            if (IsUsingPlayerPrefs())
                return PlayerPrefs.HasKey(key);
            else
                return _storageService.HasKey(key);
        }
    }



}
