/*
 * Generic savable asset that turns its state into a T record and stores it as one JSON file
 * through SaveStorage.Current and JsonFileHelper. The file is named from the asset's configured
 * name plus .data. LoadProcess reads the file and hands the record to the subclass's Load, or
 * loads the serialized default value when no record comes back; SaveProcess writes whatever
 * ToSerializableData builds. The same byte conversion also serves cloud archive entries and direct
 * reads of other slots.
 */
using System;
using System.IO;
using Tools;
using UnityEngine;
using ZipTools;

namespace SaveSystem
{
	public abstract class JsonBasedSaveData<T> : BasicSaveData, ISaveFileName
	{
		private const string Extension = ".data";

		[SerializeField]
		[Tooltip("Without extension")]
		private string _saveFileName;

		[SerializeField]
		private int _loadPriority;
		
		[SerializeField]
		private bool _isCrypted = true;
		
		[SerializeField]
		private bool _displaySaveFeedback = true;
		[SerializeField]
		private bool _enableLog = true;

		[SerializeField]
		private T _defaultValue;

		public string SaveFileName => _saveFileName;

		public T GetDefaultValue() => _defaultValue;

		protected virtual bool UseUnityJsonSerialization => false;

		#region Data Access
		
		public T ReadData(string saveDirectory)
		{
			return FromFileBytes(SaveStorage.Current.ReadFile(saveDirectory, FileName));
		}

		/// <summary>
		/// Reads this data's file inside a cloud archive of a slot, as ReadData reads it in a slot.
		/// </summary>
		public T ReadDataFromArchive(CloudArchive archive)
		{
			return FromFileBytes(archive.GetEntryBytes(FileName));
		}

		public void WriteDataToArchive(CloudArchive archive, T data)
		{
			archive.SetEntry(FileName, ToFileBytes(data), DateTime.Now);
		}

		/// <summary>
		/// Null bytes or empty decoded text give default(T), which LoadProcess treats as no data.
		/// Text that cannot be decoded throws, so BasicSaveData.Load backs up the file and falls
		/// back to defaults.
		/// </summary>
		private T FromFileBytes(byte[] fileBytes)
		{
			if (fileBytes == null)
				return default;

			// Text that does not decode is a corrupt file, so it throws like unparsable JSON does.
			string json = JsonFileHelper.ReadJson(fileBytes, _isCrypted, FileName)
						  ?? throw new InvalidDataException("Save file cannot be decoded: " + FileName);
			return string.IsNullOrEmpty(json) ? default : JsonFileHelper.Deserialize<T>(json, UseUnityJsonSerialization);
		}

		private byte[] ToFileBytes(T data)
		{
			return JsonFileHelper.ToJsonFileBytes(data, FileName, _isCrypted, UseUnityJsonSerialization, _enableLog);
		}
		
		/// <summary>
		/// Returns the decoded text without parsing it, for previews.
		/// </summary>
		public override string ReadSaveFileContent(string saveDirectory)
		{
			return JsonFileHelper.ReadJson(SaveStorage.Current.ReadFile(saveDirectory, FileName), _isCrypted, FileName);
		}

		public abstract void Load(T data);
		protected abstract T ToSerializableData();
		public void WriteData(string saveDirectory, T data)
		{
			// The storage creates the slot on first write so a new slot needs no setup.
			SaveStorage.Current.WriteFile(saveDirectory, FileName, ToFileBytes(data));
		}

		// No validation; an empty file name gives ".data".
		private string FileName => _saveFileName + Extension;

		#endregion

		#region SaveSystem
		protected override void SaveProcess(string saveDirectory)
		{
			WriteData(saveDirectory, ToSerializableData());
		}
		
		protected override void LoadProcess(string saveFolder)
		{
			// Cleared again here so that Load overrides which merge into existing state, such as
			// the per-day sessions, start from empty.
			ClearContent();
			var content = ReadData(saveFolder);
			if (content == null) LoadDefaultData();
			else Load(content);
			// Lets a subclass react after either path; hadNoData is true when defaults were used.
			JustAfterLoadProcess(hadNoData: content == null);
		}

		protected virtual void JustAfterLoadProcess(bool hadNoData)
		{
			
		}

		public override void LoadDefaultData()
		{
			Load(_defaultValue);
		}

		/// <summary>
		/// Writes the defaults to a slot without changing what is held in memory.
		/// </summary>
		public void WriteWithDefaultValue(string saveDirectory)
		{
			WriteData(saveDirectory, _defaultValue);
		}
		

		public override bool SaveFileExists(string saveFolder)
		{
			return SaveStorage.Current.FileExists(saveFolder, FileName);
		}

		public override bool CanDisplaySavefeedback() => _displaySaveFeedback;
		public override int LoadPriority => _loadPriority;

		protected override void BackupSaveWithError(string saveDirectory)
		{
			SaveStorage.Current.BackupFile(saveDirectory, FileName);
		}
		#endregion
	}
}
