using System;
using System.Collections.Generic;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Secrets
{
	/// <summary>
	/// The keys of the secrets found, in the order they were found.
	/// </summary>
	[CreateAssetMenu(menuName = "Scriptables/Save/Secrets")]
	public class SecretsSavedDataHolder : JsonBasedSaveData<SerializableSecretsSavedData>
	{
		private readonly List<string> _found = new List<string>();
		private readonly Subject<string> _onSecretDiscovered = new Subject<string>();

		public int Count => _found.Count;

		/// <summary>
		/// The key of each secret found for the first time.
		/// </summary>
		public IObservable<string> OnSecretDiscovered => _onSecretDiscovered;

		public bool IsSecretFound(SecretData secret) => _found.Contains(secret.Key);

		/// <summary>
		/// A secret already found is left as is: no event, no save.
		/// </summary>
		public void UnlockSecret(SecretData secret, bool save)
		{
			if (_found.Contains(secret.Key))
				return;

			_found.Add(secret.Key);
			_onSecretDiscovered.OnNext(secret.Key);
			if (save)
				Save();
		}

		public override void Load(SerializableSecretsSavedData data)
		{
			_found.Clear();
			if (data?.S != null)
				_found.AddRange(data.S);
		}

		protected override SerializableSecretsSavedData ToSerializableData()
		{
			return new SerializableSecretsSavedData
			{
				S = _found.ToArray()
			};
		}

		protected override void ClearContent()
		{
			_found.Clear();
		}
	}

	[Serializable]
	public class SerializableSecretsSavedData
	{
		public string[] S; // Found secret keys
	}
}
