// The single point which decides where saves go. Until the user makes a choice (for example the authentication at the start of the
// game) no backend is chosen and writing would be a programming mistake, so the static entry point falls back on a safe storage
// which disables the writes instead of breaking them. Whoever makes the choice -later, UGS- pushes the chosen storage with
// SetCurrent, and the whole game starts saving somewhere. The account points at the save *slot*, it doesn't embed a storage.

using System;
using UniRx;
using UnityEngine;

namespace Tools
{
	public static class SaveStorage
	{
		/// <summary>
		/// The fallback used while no user save storage has been set: it makes the writes no-ops instead of exceptions.
		/// </summary>
		private static readonly ISaveStorage DefaultStorage = new NoUserSaveStorage();

		/// <summary>
		/// Emits on every SetCurrent, including a reset to the default or setting the same storage
		/// again; nothing is replayed, so late subscribers read Current instead.
		/// </summary>
		private static readonly Subject<ISaveStorage> _onChanged = new Subject<ISaveStorage>();

		public static ISaveStorage Current { get; private set; } = DefaultStorage;

		public static bool IsReady => Current.IsReady;

		public static IObservable<ISaveStorage> OnChanged => _onChanged;

		/// <summary>
		/// Pushes the storage the user has chosen (the local one while no cloud account is connected, the cloud one on login).
		/// Passing null is the one way to fall back on the safe default: it means "no user storage yet" and it's what links
		/// the save folder splitter to the authentication's first question.
		/// </summary>
		public static void SetCurrent(ISaveStorage storage)
		{
			// Current is assigned before notifying, so subscribers reading SaveStorage.Current
			// inside OnChanged already see the new storage.
			Current = storage ?? DefaultStorage;
			_onChanged.OnNext(Current);
		}

		/// <summary>
		/// Goes back on the safe default storage: used when the user logs out and there is no local shadow copy anymore.
		/// </summary>
		public static void ResetToDefault() => SetCurrent(null);
	}
}
