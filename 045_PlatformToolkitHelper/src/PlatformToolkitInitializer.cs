/*
 * Starts the platform toolkit when the component wakes and chooses where the game saves: local
 * saving on platforms without accounts, or the platform's primary account. It first sets the
 * manager's flush delay and routes storage errors and commits through a SaveErrorNotifier to the
 * error screen, so the storage created later picks up both. After the first storage is chosen it
 * follows account logouts and logins through Accounts.OnChange and tells the manager whether to
 * resume, replace or create storage. Pending saves are flushed when the app pauses, loses focus or
 * quits.
 */
using System;
using System.Threading.Tasks;
using ErrorSystem;
using Tools;
using UniRx;
using Unity.PlatformToolkit;
using UnityEngine;
using UnityEngine.Events;

namespace PlatformToolkitHelper {
	[DisallowMultipleComponent]
	internal sealed class PlatformToolkitInitializer : MonoBehaviour {
		[Header("Saves")]
		[SerializeField]
		[Tooltip("Seconds between the last save write and its commit (several writes in a row are committed together)")]
		private float _saveFlushDelay = 2f;

		[SerializeField]
		[Tooltip("Optional delay for specific platforms (instead of the default one)")]
		private PlatformSaveFlushDelay[] _platformSaveFlushDelays = Array.Empty<PlatformSaveFlushDelay>();

		[Serializable]
		private struct PlatformSaveFlushDelay {
			public RuntimePlatform Platform;
			[Tooltip("Seconds")]
			public float Delay;
		}

		[Header("Errors (#ERROR: the error message)")]
		[SerializeField]
		[Tooltip("The platform services could not be started (Retry)")]
		private GameText _initializationErrorText;

		[SerializeField]
		[Tooltip("No account selected / account not available (Retry: select an account)")]
		private GameText _noAccountErrorText;

		[SerializeField]
		[Tooltip("The save could not be written: not enough space")]
		private GameText _saveNotEnoughSpaceErrorText;

		[SerializeField]
		[Tooltip("The save could not be written (any other reason)")]
		private GameText _saveFailedErrorText;

		/// <summary>
		/// Each failure kind reports its own code in the BasicError sent to ErrorManager.
		/// </summary>
		private const int InitializationErrorCode = 50;
		private const int NoAccountErrorCode = 51;
		private const int SaveNotEnoughSpaceErrorCode = 52;
		private const int SaveFailedErrorCode = 53;

		private static PlatformToolkitManager Manager => PlatformToolkitManager.Instance;

		private IAccount _currentAccount;
		/// The account that logged out, kept until an account logs in again; used to tell the same
		/// account logging in again from another account.
		private IAccount _signedOutAccount;

		/// <summary>
		/// Set only after Initialize succeeds, so a later call to InitializeAsync skips
		/// initialization and goes straight to choosing a storage.
		/// </summary>
		private bool _toolkitInitialized;
		/// True while EstablishPrimaryAccountAsync is running: its own UseAccountAsync must not be
		/// triggered again from the OnChange event (only logouts are handled from OnChange while Establish runs).
		private bool _establishing;
		private bool _accountEventsSubscribed;

		private SaveErrorNotifier _saveErrorNotifier;

		private async void Awake() {
			if (!PlatformToolkitManager.IsToolkitEnabled) {
				return;
			}

			// Must run before InitializeAsync, because the manager passes SaveFlushDelay to the
			// storage only when it creates it.
			Manager.SaveFlushDelay = TimeSpan.FromSeconds(GetSaveFlushDelay());

			_saveErrorNotifier = new SaveErrorNotifier(ShowSaveError);
			// AddTo(this) ties both subscriptions to this component's lifetime.
			Manager.OnStorageError.Subscribe(_saveErrorNotifier.OnSaveError).AddTo(this);
			Manager.OnSavesCommitted.Subscribe(_ => _saveErrorNotifier.OnSavesCommitted()).AddTo(this);

			await InitializeAsync();
		}

		private void OnDestroy() {
			if (!PlatformToolkitManager.IsToolkitEnabled)
				return;

			// Only unsubscribes when SubscribeToAccountChanges actually attached the handler.
			if (_accountEventsSubscribed && PlatformToolkit.Accounts != null)
				PlatformToolkit.Accounts.OnChange -= OnAccountChanged;
		}

		private async Task InitializeAsync() {
			try {
				if (!_toolkitInitialized) {
					await PlatformToolkit.Initialize();
					_toolkitInitialized = true;
					Manager.AreAchievementsSupported = PlatformToolkit.Capabilities.AccountAchievements;
				}
			} catch (Exception e) {
				// The retry reruns the whole initialization, including the storage choice.
				ShowError(InitializationErrorCode, _initializationErrorText, e, () => InitializeAsync());
				return;
			}

			// Local saving wins only when the platform has no accounts; a platform with accounts
			// but no primary account gets an error with no retry action.
			if (!PlatformToolkit.Capabilities.Accounts && PlatformToolkit.Capabilities.LocalSaving)
				// Platform without accounts: save locally
				await UseLocalSavingAsync();
			else if (PlatformToolkit.Capabilities.PrimaryAccount)
				// Platform with a primary account: wait until an account exists
				await EstablishPrimaryAccountAsync();
			else
				ShowError(InitializationErrorCode, _initializationErrorText,
					new NotSupportedException("Platform with accounts but without primary account"), null);
		}

		private async Task EstablishPrimaryAccountAsync() {
			// Every exit path clears the flag before UseAccountAsync or ShowError runs, so only
			// logins arriving during Establish itself are ignored.
			_establishing = true;
			IAccount account;
			try {
				account = await PlatformToolkit.Accounts.Primary.Establish();
			} catch (Exception e) when (e is UserRefusalException or TemporarilyUnavailableException or InvalidAccountException) {
				_establishing = false;
				// Where establishing an account is limited and local saving exists, a refused or
				// unavailable account falls back to local saves; otherwise the error offers retry
				// and an exit button.
				if (PlatformToolkit.Capabilities.PrimaryAccountEstablishLimited && PlatformToolkit.Capabilities.LocalSaving) {
					await UseLocalSavingAsync();
					return;
				}
				ShowError(NoAccountErrorCode, _noAccountErrorText, e, () => EstablishPrimaryAccountAsync(), true);
				return;
			} catch (Exception e) {
				_establishing = false;
				ShowError(NoAccountErrorCode, _noAccountErrorText, e, () => EstablishPrimaryAccountAsync(), true);
				return;
			}

			_establishing = false;
			await UseAccountAsync(account);
		}

		private async Task UseAccountAsync(IAccount account) {
			try {
				var savingSystem = await account.GetSavingSystem();

				// Three cases: no storage yet creates the first one; the account that just logged
				// out keeps its storage through ResumeAccount; any other account replaces the
				// storage and raises OnAccountChanged. Example: A logs out, A logs in resumes; B
				// logs in instead gets a new storage.
				if (!Manager.Initialized.Value) {
					// No storage yet
					var achievementSystem = await GetAchievementSystemIfSupported(account);
					await Manager.SetInitializedAsync(account, savingSystem, achievementSystem);
				} else if (account == _signedOutAccount) {
					// The same account logged in again: migrate the live storage to the new saving
					// system without going through the "no file" state
					var achievementSystem = await GetAchievementSystemIfSupported(account);
					Manager.ResumeAccount(account, savingSystem, achievementSystem);
				} else {
					// Another account: data cannot be shared between accounts
					var achievementSystem = await GetAchievementSystemIfSupported(account);
					await Manager.SetNewAccountAfterChangedAsync(account, savingSystem, achievementSystem);
				}

				// Cleared only after the storage switch succeeds, so a retry still compares
				// against the logged-out account.
				_currentAccount = account;
				_signedOutAccount = null;

				// Subscription starts only once a storage exists; repeated calls are ignored.
				SubscribeToAccountChanges();
			} catch (Exception e) {
				ShowError(NoAccountErrorCode, _noAccountErrorText, e, () => UseAccountAsync(account));
			}
		}

		private async Task UseLocalSavingAsync() {
			try {
				if (!Manager.Initialized.Value)
					await Manager.SetInitializedAsync(null, PlatformToolkit.LocalSaving, null);
				else
					await Manager.SetNewAccountAfterChangedAsync(null, PlatformToolkit.LocalSaving, null);

				_currentAccount = null;

				SubscribeToAccountChanges();
			} catch (Exception e) {
				ShowError(InitializationErrorCode, _initializationErrorText, e, () => UseLocalSavingAsync());
			}
		}

		private void SubscribeToAccountChanges() {
			// Accounts can be null, and then account changes are never followed.
			if (_accountEventsSubscribed || PlatformToolkit.Accounts == null)
				return;

			PlatformToolkit.Accounts.OnChange += OnAccountChanged;
			_accountEventsSubscribed = true;
		}

		private async void OnAccountChanged(IAccount account, AccountState accountState) {
			// Only a logout of the current account is handled here; its identity is kept so a
			// later login can be recognized as the same account.
			if (account == _currentAccount) {
				// The current account logged out: sign in again (to the same or another account)
				if (accountState == AccountState.LoggedOut) {
					_signedOutAccount = account;
					_currentAccount = null;
					Manager.NotifyAccountLogout();
					await EstablishPrimaryAccountAsync();
				}
			} else if (accountState == AccountState.LoggedIn && !_establishing) {
				await UseAccountAsync(account);
			}
		}

		/// <summary>
		/// Returns null when achievements are unsupported or fetching them fails, so the storage
		/// switch still goes ahead.
		/// </summary>
		private static async Task<IAchievementSystem> GetAchievementSystemIfSupported(IAccount account) {
			if (!PlatformToolkit.Capabilities.AccountAchievements)
				return null;

			try {
				return await account.GetAchievementSystem();
			} catch (Exception) {
				return null;
			}
		}

		private void ShowSaveError(Exception exception) {
			// Out-of-space failures get their own code and text; both kinds retry by flushing the
			// pending saves again.
			if (exception is NotEnoughSpaceException)
				ShowError(SaveNotEnoughSpaceErrorCode, _saveNotEnoughSpaceErrorText, exception, () => RetrySavesAsync());
			else
				ShowError(SaveFailedErrorCode, _saveFailedErrorText, exception, () => RetrySavesAsync());
		}

		private static Task RetrySavesAsync() {
			return Manager.FlushSavesAsync();
		}

		private static void ShowError(int code, GameText text, Exception exception, Func<Task> retry, bool showExitGameButton = false) {
			// The #ERROR placeholder receives the exception message; for example "Save failed:
			// #ERROR" with message "disk full" gives "Save failed: disk full". With no text, the
			// raw message is shown.
			var message = text == null ? exception.Message : ((string)text).Replace("#ERROR", exception.Message);
			// With no retry delegate, no action is passed to the error; the retry task is started
			// and not awaited.
			UnityAction action = retry == null ? null : () => { retry(); };
			ErrorManager.Instance.NotifyError(new BasicError(code, message, false, action, showExitGameButton));
		}

		private void OnApplicationPause(bool pause) {
			if (pause)
				FlushSaves("application paused");
		}

		private void OnApplicationFocus(bool hasFocus) {
			if (!hasFocus)
				FlushSaves("focus lost");
		}

		private void OnApplicationQuit() {
			FlushSaves("application quit");
		}

		/// <summary>
		/// Skipped when the toolkit is disabled; the manager also ignores it while no storage
		/// exists.
		/// </summary>
		private static void FlushSaves(string reason) {
			if (!PlatformToolkitManager.IsToolkitEnabled)
				return;

			Manager.FlushSaves();
		}

		private float GetSaveFlushDelay() {
			// The first entry matching the running platform wins, even if more entries match; with
			// none, the default delay is used.
			foreach (var platformSaveFlushDelay in _platformSaveFlushDelays)
				if (platformSaveFlushDelay.Platform == Application.platform)
					return platformSaveFlushDelay.Delay;

			return _saveFlushDelay;
		}
	}
}
