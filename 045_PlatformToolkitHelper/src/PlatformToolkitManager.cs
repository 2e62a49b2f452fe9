using System;
using System.Threading.Tasks;
using Tools;
using Unity.PlatformToolkit;
using UniRx;

namespace PlatformToolkitHelper {
	public class PlatformToolkitManager {
		private static PlatformToolkitManager _instance;

		private readonly ReactiveProperty<bool> _initialized = new();
		private readonly Subject<IAccount> _onAccountChanged = new();
		private readonly Subject<Unit> _onLogout = new();

		public static bool IsToolkitEnabled => Utils.IsUsingPlatformToolkit();

		/// How long a save write waits for further writes before being committed
		/// (the initializer can change it)
		public TimeSpan? SaveFlushDelay { get; set; } = PlatformToolkitSaveStorage.DefaultFlushDelay;

		private IAchievementSystem _achievementSystem;
		private IAccount _account;
		private PlatformToolkitSaveStorage _storage;
		private readonly CompositeDisposable _storageSubscriptions = new();
		private readonly Subject<Exception> _onStorageError = new();
		private readonly Subject<Unit> _onSavesCommitted = new();
		/// <summary>
		/// This limits recreating an invalid saving system to once, until a commit succeeds or a
		/// new storage or saving system is set.
		/// </summary>
		private bool _savingSystemRecreated;

		/// <summary>
		/// Created lazily on first access and kept for the rest of the process.
		/// </summary>
		public static PlatformToolkitManager Instance => _instance ??= new PlatformToolkitManager();
		/// True when an account (or the local saving system) has been selected and the game can use it
		public IReadOnlyReactiveProperty<bool> Initialized => _initialized;
		/// True when the game is using an account; false when the local saving system is used (or before initialization)
		public bool HasAccount => _account != null;
		/// Notifies each time an account uses the game after the first one
		public IObservable<IAccount> OnAccountChanged => _onAccountChanged;
		public IObservable<Unit> OnAccountChangedUnit => _onAccountChanged.AsUnitObservable();
		/// Notifies when the current account logs out; either that account or another one is going to be selected
		public IObservable<Unit> OnLogout => _onLogout;
		/// Notifies each time a save cannot be written
		public IObservable<Exception> OnStorageError => _onStorageError;
		/// Notifies when saves have been written to the device
		public IObservable<Unit> OnSavesCommitted => _onSavesCommitted;

		/// <summary>
		/// Commits the pending saves soon (the player quitting, app going into the background...)
		/// </summary>
		public void FlushSaves() {
			_storage?.Flush();
		}

		/// <summary>
		/// Commits the pending saves and waits until the writes're done
		/// </summary>
		public Task FlushSavesAsync() {
			// Without a storage this completes at once, so a save retry before initialization does
			// nothing.
			return _storage?.FlushAsync() ?? Task.CompletedTask;
		}

		/// <summary>
		/// This is also used on account changes. Setting true again does not notify Initialized
		/// subscribers a second time, because a UniRx ReactiveProperty skips equal values.
		/// </summary>
		public async Task SetInitializedAsync(IAccount accountInfo, ISavingSystem savingSystem, IAchievementSystem achievementSystem) {
			await UseAccountAsync(accountInfo, savingSystem, achievementSystem);
			// After this task is "completed" the game begins => the manager must be initialized by now
			_initialized.Value = true;
		}

		public async Task SetNewAccountAfterChangedAsync(IAccount accountInfo, ISavingSystem savingSystem, IAchievementSystem achievementSystem) {
			// OnAccountChanged fires only after the new storage is current, so listeners read the
			// new account's saves.
			await SetInitializedAsync(accountInfo, savingSystem, achievementSystem);
			// Notify later
			_onAccountChanged.OnNext(accountInfo);
		}

		/// <summary>
		/// The current account logged out: its session with the platform is gone, so the achievement
		/// system must not be used. The initializer then waits until a new or the same account logs in
		/// </summary>
		public void NotifyAccountLogout() {
			_achievementSystem = null;
			_onLogout.OnNext(Unit.Default);
		}

		/// <summary>
		/// The same account logged in again after logging out: the current storage is kept and switched to the new saving system
		/// </summary>
		public void ResumeAccount(IAccount account, ISavingSystem savingSystem, IAchievementSystem achievementSystem) {
			// Without a storage there is nothing to resume, and the call does nothing.
			if (_storage == null)
				return;
			_account = account;
			_achievementSystem = achievementSystem;
			_savingSystemRecreated = false;
			// The saving system belongs to the account instance: use it directly
			_storage.SetSavingSystem(savingSystem);
			// Commits the writes made while the account was logged out to the new saving system.
			_storage.Flush();
		}

		/// <summary>
		/// Selects the saving system of the account (or the local one) and creates its storage
		/// </summary>
		private async Task UseAccountAsync(IAccount account, ISavingSystem savingSystem, IAchievementSystem achievementSystem) {
			// The previous account's pending saves are flushed to its own saving system before
			// another one is selected.
			await ReleaseStorageAsync();

			_account = account;
			_achievementSystem = achievementSystem;

			// _storage stays null while this awaits, so FlushSaves calls in the meantime do
			// nothing.
			var storage = await PlatformToolkitSaveStorage.CreateAsync(savingSystem, SaveFlushDelay);

			// Errors that happened while loading the existing data
			foreach (var exception in storage.LoadErrors)
				_onStorageError.OnNext(exception);

			storage.OnError.Subscribe(OnStorageErrorReceived).AddTo(_storageSubscriptions);
			storage.OnFlushSucceeded.Subscribe(_ => {
				_savingSystemRecreated = false;
				_onSavesCommitted.OnNext(Unit.Default);
			}).AddTo(_storageSubscriptions);

			_storage = storage;
			_savingSystemRecreated = false;
			SaveStorage.SetCurrent(storage);
		}

		private async Task ReleaseStorageAsync() {
			if (_storage == null)
				return;

			var previousStorage = _storage;
			// _storage is cleared before the flush so that FlushSaves calls during release skip
			// the storage being disposed. Subscriptions are cleared after the flush, so the last
			// commit's errors and success are still reported.
			_storage = null;
			await previousStorage.FlushAsync();
			_storageSubscriptions.Clear();
			previousStorage.Dispose();
			// Until the next storage is set, SaveStorage points at a NoUserSaveStorage rather than
			// the disposed one.
			SaveStorage.SetCurrent(new NoUserSaveStorage());
		}

		private async void OnStorageErrorReceived(Exception exception) {
			// A second InvalidSystemException before a successful commit is reported, not retried.
			if (exception is InvalidSystemException && _account != null && !_savingSystemRecreated) {
				// The saving system became invalid: recreate it once and retry the writes
				_savingSystemRecreated = true;
				var storage = _storage;
				try {
					var savingSystem = await _account.GetSavingSystem();
					// The account may have changed during the await. The saving system then
					// belongs to a released storage and is dropped.
					if (storage != _storage)
						return;
					storage.SetSavingSystem(savingSystem);
					storage.Flush();
				} catch (Exception e) {
					_onStorageError.OnNext(e);
				}
			} else {
				_onStorageError.OnNext(exception);
			}
		}

		public bool AreAchievementsSupported { get; internal set; }
		/// True when the platform supports achievements _and_ the player signed in with an account to save achievements
		public bool IsAchievementSystemReady => _achievementSystem != null;

		public void UnlockAchievement(string key) {
			// This is null when achievements are unsupported, when there is no account, or after a
			// logout; the unlock is then silently dropped.
			if (_achievementSystem == null)
				return;
			_achievementSystem.Unlock(key);
		}
	}
}
