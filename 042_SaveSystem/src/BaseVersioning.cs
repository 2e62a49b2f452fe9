/*
 * Reads and writes a version file holding Application.version, either inside a save directory or
 * inside a cloud archive. It turns dotted version strings into integers by deleting the dots.
 * VersioningCheck hands the save's number and the app's number to the subclass's
 * VersioningProcess.
 */
using System;
using System.IO;
using System.Text;

using Tools;

using UnityEngine;

using ZipTools;

namespace SaveSystem
{
	public abstract class BaseVersioning : ScriptableObject
	{
		// -------------------------------------//
		// VERSIONING CHECK //
		// -------------------------------------//
		public void VersioningCheck(string saveDirectory)
		{
			// A missing version file yields the app version, so both numbers then match.
			int saveVersion = GetVersionNumber(saveDirectory, out _);
			int applicationVersion = GetApplicationVersionNumber();

			VersioningProcess(saveVersion, applicationVersion, saveDirectory);
		}

		protected abstract void VersioningProcess(int version, int applicationVersion, string saveDirectory);

		// -------------------------------------//
		// VERSION MANAGEMENT //
		// -------------------------------------//

		public int GetVersionNumber(string saveDirectory, out bool found)
		{
			return ConvertToVersionNumber(GetSaveVersion(saveDirectory, out found));
		}

		public static int GetApplicationVersionNumber()
		{
			return ConvertToVersionNumber(GetApplicationVersion());
		}

		public static string GetApplicationVersion() // in case we want to change it
		{
			return Application.version;
		}

		[SerializeField] private string _versionFileName = "version.data";

		/// <summary>
		/// Example: "1.2.3" becomes 123. A string that is not an integer once the dots are removed,
		/// such as "1.2b", gives 0.
		/// </summary>
		static private int ConvertToVersionNumber(string saveVersion)
		{
			int versionNumber;

			if (int.TryParse(saveVersion.Replace(".", ""), out versionNumber))
			{
				return versionNumber;
			}

			return 0; // 0 if not found (version 0 doesn't exist)
		}

		public void RefreshVersionFile(string fullDirectory)
		{
			// Written as UTF-8 without a byte order mark. ReadVersion detects one if present.
			SaveStorage.Current.WriteFile(fullDirectory, _versionFileName, VersionFileEncoding.GetBytes(Application.version));
		}

		public string GetSaveVersion(string fullDirectory, out bool found)
		{
			byte[] versionFileBytes = SaveStorage.Current.ReadFile(fullDirectory, _versionFileName);

			return ReadVersion(versionFileBytes, out found);
		}

		public int GetVersionNumberFromArchive(CloudArchive archive, out bool found)
		{
			return ConvertToVersionNumber(GetSaveVersionFromArchive(archive, out found));
		}

		public string GetSaveVersionFromArchive(CloudArchive archive, out bool found)
		{
			// A null archive counts as a missing file.
			byte[] versionFileBytes = archive?.GetEntryBytes(_versionFileName);

			return ReadVersion(versionFileBytes, out found);
		}

		private static string ReadVersion(byte[] versionFileBytes, out bool found)
		{
			found = versionFileBytes != null;

			if (!found)
			{
				return Application.version;
			}

			using StreamReader streamReader = new(new MemoryStream(versionFileBytes), Encoding.UTF8, true);
			return streamReader.ReadToEnd();
		}

		private static readonly UTF8Encoding VersionFileEncoding = new(false);
	}
}
