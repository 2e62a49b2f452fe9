/*
 * Keeps typed preferences in an in-memory dictionary of string values, each tagged with a DataType
 * code. The dictionary is loaded once from localprefs.data under the local root data path and is
 * rewritten in full on every set. Numbers and booleans are stored as invariant-culture strings and
 * parsed back on read. Missing or unparseable entries give 0, 0f, false or null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Belravio;
using UnityEngine;

namespace Tools
{
    class LocalPrefsStorageService : IPrefs
    {
        const bool IsCrypted = true;
        private Dictionary<string, TypedDataSerializable> _data;

        string GetFilePath() => Path.Combine(ApplicationPaths.GetLocalRootDataPath(), "localprefs.data");

        public LocalPrefsStorageService()
        {
            Init();
        }

        public void Init()
        {
            // The dictionary is created before the file check, so a missing or empty file leaves
            // an empty store rather than a null one.
            _data = new Dictionary<string, TypedDataSerializable>();
            string filePath = GetFilePath();

            if (!File.Exists(filePath))
                return;

            // IsCrypted is passed to JsonFileHelper for both load and write, so the file is read
            // with the same setting it was written with.
            DictionarySerializableData loadedData = JsonFileHelper.Load<DictionarySerializableData>(filePath, IsCrypted);

            if (loadedData?.D == null)
                return;

            foreach (var kvp in loadedData.D)
            {
                // Loaded entries keep their stored strings, and the type tags are not checked
                // here, so each Get parses whatever V holds.
                _data[kvp.Key] = kvp.Value;
            }
        }

        public void SetInt(string key, int value)
        {
            _data[key] = new TypedDataSerializable
            {
                V = value.ToString(CultureInfo.InvariantCulture),
                T = (int)DataType.Int
            };
            // Each set rewrites the whole file, so n sets mean n full writes.
            WriteIntoFile();
        }

        public void SetBool(string key, bool value)
        {
            // bool.ToString gives "True" or "False", which bool.TryParse in GetBool accepts
            // regardless of case.
            _data[key] = new TypedDataSerializable
            {
                V = value.ToString(CultureInfo.InvariantCulture),
                T = (int)DataType.Boolean
            };
            WriteIntoFile();
        }

        public void SetString(string key, string value)
        {
            _data[key] = new TypedDataSerializable
            {
                V = value,
                T = (int)DataType.String
            };
            WriteIntoFile();
        }

        public void SetFloat(string key, float value)
        {
            _data[key] = new TypedDataSerializable
            {
                V = value.ToString(CultureInfo.InvariantCulture),
                T = (int)DataType.Float
            };
            WriteIntoFile();
        }

        public int GetInt(string key)
        {
            if (_data.TryGetValue(key, out var tData) && int.TryParse(tData.V, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            {
                return result;
            }
            return 0;
        }

        public string GetString(string key)
        {
            if (_data.TryGetValue(key, out var tData))
            {
                return tData.V;
            }
            // A missing key gives null here, not an empty string.
            return null;
        }

        public float GetFloat(string key)
        {
            if (_data.TryGetValue(key, out var tData) && float.TryParse(tData.V, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
            {
                return result;
            }
            return 0f;
        }

        public bool GetBool(string key)
        {
            if (_data.TryGetValue(key, out var tData) && bool.TryParse(tData.V, out bool result))
            {
                return result;
            }
            return false;
        }


        private void WriteIntoFile()
        {
            string filePath = GetFilePath();
            // The wrapper references _data directly, so the written file holds every key that is
            // currently in memory.
            var data = new DictionarySerializableData
            {
                D = _data
            };
            JsonFileHelper.WriteJson(data, filePath, IsCrypted);
        }

        public bool HasKey(string key)
        {
            // Checks the in-memory dictionary only.
            return _data.ContainsKey(key);
        }
    }
}
