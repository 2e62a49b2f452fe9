/*
 * Base for a savable asset that holds its state in memory and reads or writes it in a folder set
 * per instance. Load clears the state, points the instance at a folder and runs the subclass's
 * LoadProcess; Save runs SaveProcess into that same folder. Both report progress through IsSaving
 * and IsLoading. Failures go to two static streams shared by all instances instead of being
 * thrown. Unload and every Load, whether it succeeds or fails, notify listeners, and a static
 * switch can block saving for all instances at once.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace SaveSystem
{
	public abstract class BasicSaveData : ScriptableObject
	{
		#region Save State
		
		private readonly ReactiveProperty<bool> _isSaving = new ReactiveProperty<bool>();
		private readonly ReactiveProperty<bool> _isLoading = new ReactiveProperty<bool>();
		public IReadOnlyReactiveProperty<bool> IsSaving => _isSaving;
		public IReadOnlyReactiveProperty<bool> IsLoading => _isLoading;
		#endregion
		
		#region LoadObservable
		private readonly Subject<Unit> _onDataLoaded = new Subject<Unit>();
		private readonly Subject<Unit> _onDataUnload = new Subject<Unit>();
		public IObservable<Unit> OnDataLoaded => _onDataLoaded;
		public IObservable<Unit> OnDataUnload => _onDataUnload;
		#endregion
		
		#region Error Observer

		/// <summary>
		/// Static, so one subscriber can watch the save and load failures of every instance; each
		/// item carries the instance that failed.
		/// </summary>
		private static readonly Subject<(BasicSaveData data, Exception exception)> _saveException =
			new Subject<(BasicSaveData data, Exception exception)>();
		private static readonly Subject<(BasicSaveData data, Exception exception)> _loadException =
			new Subject<(BasicSaveData data, Exception exception)>();
		
		public static IObservable<(BasicSaveData data, Exception exception)> SaveExceptionObservable => _saveException;
		public static IObservable<(BasicSaveData data, Exception exception)> LoadExceptionObservable => _loadException;
		#endregion
		
		
		private string _saveDirectory;
	

		
		public string GetCurrentSaveDirectory() => _saveDirectory;

		public bool IsInitialized() => !string.IsNullOrEmpty(_saveDirectory);

		/// <summary>
		/// Shared by every instance: while it is true, Save returns false for all of them without
		/// writing.
		/// </summary>
		private static bool _preventAnySave = false;

		protected static void PreventSaving(bool prevent)
		{
			_preventAnySave = prevent;
		}
		
		#region SaveSystem
		
		public void SetSaveFolder(string directory)
		{
			_saveDirectory = directory;
		}

		public abstract string ReadSaveFileContent(string saveFolder);
		protected abstract void ClearContent();
		/// <summary>
		/// Unload listeners run first, while the folder is still set, so they can save what they
		/// hold; then the folder and the content are cleared.
		/// </summary>
		public void Unload()
		{
			_onDataUnload.OnNext(Unit.Default);
			
			_saveDirectory = "";
			ClearContent();
		}

		public bool Save()
		{
			// With no folder set there is nothing to write into, so the flag is forced to false
			// and the call reports failure.
			if (_saveDirectory.IsNullOrEmpty())
			{
				_isSaving.Value = false;
				return false;
			}

			// Checked after the folder test and before IsSaving turns true, so a blocked save
			// leaves the flag as it was.
			if (_preventAnySave) return false;
			
			_isSaving.Value = true;
			try
			{
				SaveProcess(_saveDirectory);
				_isSaving.Value = false;
				return true;
			}
			catch (Exception e)
			{
				_isSaving.Value = false;
				_saveException.OnNext((this, e));
				return false;
			}
		}
		
		protected abstract void SaveProcess(string saveFolder);

		public bool Load(string directory)
		{
			_isLoading.Value = true;
			ClearContent();
			SetSaveFolder(directory);

			try
			{
				LoadProcess(directory);
				_isLoading.Value = false;
				_onDataLoaded.OnNext(Unit.Default);
				return true;
			}
			catch (Exception e)
			{
				// A failed load first backs up the file, then reports the error, then falls back
				// to defaults. Listeners still get OnDataLoaded, so only the false return or
				// LoadExceptionObservable tells them this was a fallback.
				BackupSaveWithError(directory);
				_loadException.OnNext((this, e));
				LoadDefaultData();
				_isLoading.Value = false;
				_onDataLoaded.OnNext(Unit.Default);
				return false;
			}
		}
		
		protected abstract void LoadProcess(string saveFolder);
		public abstract void LoadDefaultData();
		public abstract bool SaveFileExists(string saveFolder);
		public abstract bool CanDisplaySavefeedback();
		public abstract int LoadPriority { get; }
		protected abstract void BackupSaveWithError(string saveFolder);
		#endregion
	}
}
