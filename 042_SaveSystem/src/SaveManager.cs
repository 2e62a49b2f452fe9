using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace SaveSystem
{
	/// <summary>
	/// Loads every save data of the list from one slot of the current save storage, and keeps
	/// the slot in the local prefs so the next start loads the same one.
	/// </summary>
	public class SaveManager : Singleton<SaveManager>
	{
		private const string LastSaveSlotKey = "SaveManager_LastSaveSlot";

		[SerializeField] private SaveDataList _saveDataList;

		[Header("Optional")]
		[SerializeField] private BaseVersioning _versioning;
		[SerializeField] private BaseSaveIntegrityChecker _integrityChecker;

		private readonly Subject<Unit> _onDataLoaded = new Subject<Unit>();
		private readonly Subject<Unit> _onSaveDeleted = new Subject<Unit>();
		private readonly SerialDisposable _openingSlot = new SerialDisposable();

		private string _currentSaveSlot;

		/// <summary>
		/// Fires once every save data of the list is loaded from the slot.
		/// </summary>
		public IObservable<Unit> OnDataLoaded => _onDataLoaded;
		public IObservable<Unit> OnSaveDeleted => _onSaveDeleted;
		public bool DataLoadedAtLeastOnce { get; private set; }

		#region Slots

		public IEnumerable<string> GetSaveSlots() => SaveStorage.Current.GetSaveSlots();

		public int GetSaveSlotNumber() => SaveStorage.Current.GetSaveSlots().Count;

		/// <summary>
		/// The storage decides where its slots live, so parentFolder is not used.
		/// </summary>
		public string GenerateNewSaveSlot(string parentFolder)
		{
			string saveSlot = Utils.GenerateUniqueId();
			SaveStorage.Current.CreateSaveSlot(saveSlot);
			return saveSlot;
		}

		public void DeleteSave(string directory)
		{
			SaveStorage.Current.DeleteSaveSlot(directory);
			_onSaveDeleted.OnNext(Unit.Default);
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads the slot of the last start, else the most recent slot, else starts a new game.
		/// </summary>
		public void Load()
		{
			// No platform chose a storage: a desktop player saves in its local data folder.
			if (!SaveStorage.IsReady && !Utils.IsUsingPlatformToolkit())
			{
				SaveStorage.SetCurrent(new FileSystemSaveStorage());
			}

			string lastSaveSlot = LocalPrefs.Instance.GetString(LastSaveSlotKey);
			if (string.IsNullOrEmpty(lastSaveSlot) || !SaveStorage.Current.SaveSlotExists(lastSaveSlot))
			{
				lastSaveSlot = GetSaveSlots().OrderByDescending(s => SaveStorage.Current.GetSaveSlotLastModified(s)).FirstOrDefault();
			}

			if (lastSaveSlot == null)
			{
				StartNewGame();
				return;
			}

			LoadSaveSlot(lastSaveSlot);
		}

		public void StartNewGame()
		{
			LoadSaveSlot(GenerateNewSaveSlot(null));
		}

		public void LoadSaveSlot(string saveSlot)
		{
			LoadFromFullDirectory(saveSlot, reloadIfAlreadyLoaded: true);
		}

		/// <summary>
		/// directory is a slot of the current storage. Without reloadIfAlreadyLoaded, the slot
		/// already loaded is kept as is; flushStorage commits the slot to the storage once loaded,
		/// after a cloud download replaced its content.
		/// </summary>
		public void LoadFromFullDirectory(string directory, bool reloadIfAlreadyLoaded = false, bool flushStorage = false)
		{
			if (!reloadIfAlreadyLoaded && directory == _currentSaveSlot)
			{
				return;
			}

			// A later load replaces one whose slot is still opening.
			_openingSlot.Disposable = SaveStorage.Current.OpenSaveSlot(directory)
				.Take(1)
				.Subscribe(_ => LoadSaveSlotContent(directory, flushStorage), Debug.LogException);
		}

		private void LoadSaveSlotContent(string saveSlot, bool flushStorage)
		{
			BasicSaveData[] saveDataList = _saveDataList.Value.OrderBy(data => data.LoadPriority).ToArray();
			foreach (var saveData in saveDataList)
			{
				saveData.Unload();
			}

			// The files are upgraded and repaired before any data reads them; the integrity check
			// still sees the version the slot was saved with.
			if (_versioning != null)
			{
				_versioning.VersioningCheck(saveSlot);
			}

			if (_integrityChecker != null)
			{
				_integrityChecker.CheckIntegrity(saveSlot);
			}

			if (_versioning != null)
			{
				_versioning.RefreshVersionFile(saveSlot);
			}

			foreach (var saveData in saveDataList)
			{
				saveData.Load(saveSlot);
			}

			_currentSaveSlot = saveSlot;
			LocalPrefs.Instance.SetString(LastSaveSlotKey, saveSlot);
			if (flushStorage)
			{
				SaveStorage.Current.Flush();
			}

			DataLoadedAtLeastOnce = true;
			_onDataLoaded.OnNext(Unit.Default);
		}

		#endregion
	}
}
