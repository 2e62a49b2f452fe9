using System.IO;
using Tools;
using UnityEngine;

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
		
		/// <summary>
		/// Returns default (null for classes) when the file is missing; read or parse errors
		/// propagate to the caller.
		/// </summary>
		public T ReadData(string saveDirectory)
		{
			var path = GetFullPath(saveDirectory);
			if (!File.Exists(path)) 
				return default;

			return JsonFileHelper.Load<T>(path, _isCrypted, UseUnityJsonSerialization);
		}
		
		public override string ReadSaveFileContent(string saveDirectory)
		{
			return JsonFileHelper.ReadJson(GetFullPath(saveDirectory), _isCrypted);
		}

		public abstract void Load(T data);
		protected abstract T ToSerializableData();
		public void WriteData(string saveDirectory, T data)
		{
			// Creates the folder on first write so a new save folder needs no setup.
			if (!Directory.Exists(saveDirectory)) Directory.CreateDirectory(saveDirectory);
			JsonFileHelper.WriteJson(data, GetFullPath(saveDirectory), _isCrypted, UseUnityJsonSerialization,_enableLog);
		}

		private string GetFullPath(string saveFolder)
		{
			// Built with "/" and no validation; an empty file name gives "folder/.data".
			return saveFolder + "/" + _saveFileName + Extension;
		}

		#endregion

		#region SaveSystem
		protected override void SaveProcess(string saveDirectory)
		{
			WriteData(saveDirectory, ToSerializableData());
		}
		
		/// <summary>
		/// A missing file counts as no data and loads the defaults; a corrupt file throws, so Load
		/// backs it up instead.
		/// </summary>
		protected override void LoadProcess(string saveFolder)
		{
			ClearContent();
			var content = ReadData(saveFolder);
			if (content == null) LoadDefaultData();
			else Load(content);
			JustAfterLoadProcess(hadNoData: content == null);
		}

		protected virtual void JustAfterLoadProcess(bool hadNoData)
		{
			
		}

		public override void LoadDefaultData()
		{
			// The default is passed to the same Load as file data, so the holder must accept the
			// inspector value as is.
			Load(_defaultValue);
		}

		public void WriteWithDefaultValue(string saveDirectory)
		{
			WriteData(saveDirectory, _defaultValue);
		}
		

		public override bool SaveFileExists(string saveFolder)
		{
			return File.Exists(GetFullPath(saveFolder));
		}

		public override bool CanDisplaySavefeedback() => _displaySaveFeedback;
		public override int LoadPriority => _loadPriority;

		protected override void BackupSaveWithError(string saveDirectory)
		{
			FileUtils.BackupFileWithTimestamp(GetFullPath(saveDirectory));
		}
		#endregion
	}
}
