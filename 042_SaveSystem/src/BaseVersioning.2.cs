/*
 * Reads the version string stored in a save directory and turns it into an integer.
 * VersioningCheck compares that integer with the running application's version and passes both
 * numbers to a subclass's VersioningProcess. RefreshVersionFile then overwrites the stored string
 * with the current application version, so the next check sees that version.
 */
using System;
using System.IO;
using UnityEngine;
namespace SaveSystem {
    public abstract class BaseVersioning : ScriptableObject
    {
        [SerializeField] private string _versionFileName = "version.data";

        protected abstract void VersioningProcess(int version, int applicationVersion, string saveDirectory);

        public void VersioningCheck(string saveDirectory)
        {
            int version = GetVersionNumber(saveDirectory, out _);
            int appVersion = GetApplicationVersionNumber();
            VersioningProcess(version, appVersion, saveDirectory);
        }

        public int GetVersionNumber(string saveDirectory, out bool found)
        {
            return ConvertToVersionNumber(GetSaveVersion(saveDirectory, out found));
        }

        public static int GetApplicationVersionNumber()
        {
            return ConvertToVersionNumber(GetApplicationVersion());
        }

        public static string GetApplicationVersion()
        {
            return Application.version;
        }

        private static int ConvertToVersionNumber(string saveVersion)
        {
            // Dots are removed before parsing, so "1.2.3" gives 123; a string that still fails to
            // parse, such as "1.2b", gives 0.
            if (int.TryParse(saveVersion.Replace(".", ""), out int version))
            {
                return version;
            }

            return 0;
        }

        public void RefreshVersionFile(string fullDirectory)
        {
            File.WriteAllText(GetVersionFilePath(fullDirectory), Application.version);
        }

        public string GetSaveVersion(string fullDirectory, out bool found)
        {
            found = false;

            var filePath = GetVersionFilePath(fullDirectory);
            if (File.Exists(filePath))
            {
                found = true;
                return File.ReadAllText(filePath);
            }

            // With no version file, the current application version is returned and found stays
            // false, so a directory without a version file looks up to date.
            return Application.version;
        }

        private string GetVersionFilePath(string fullDirectory)
        {
            return fullDirectory + "/" + _versionFileName;
        }
    }
}
