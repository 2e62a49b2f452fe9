// A IPrefs that tools code (GameResumerScreenOptions, ...) can use. The default backend is Unity's PlayerPrefs, appropriate while
// there's no user save storage to put the preferences in. When the platform toolkit is used, the preferences go to a local shadow
// copy (LocalPrefsStorageService below) inside the user's save, more reliable than PlayerPrefs -which Unity stores in places not
// to be counted on- and synchronized between the local and the online save.

using System.Collections.Generic;
using System.Globalization;
using UniRx;
using UnityEngine;

namespace Tools
{
	/// <summary>
	/// The backend is picked on every call, and the two backends never share data: a value set
	/// through PlayerPrefs is not seen by the save-backed service, nor the reverse.
	/// </summary>
	public class LocalPrefs : IPrefs
	{
		#region private fields and properties

		private static LocalPrefs _instance;

		private LocalPrefsStorageService _storageService;

		#endregion
		#region private methods


		private static bool IsUsingPlayerPrefs()
		{
			if (Utils.IsUsingPlatformToolkit())
				return false;
			return true;
		}
		#endregion
		#region singleton implementation

		public static LocalPrefs Instance { get => _instance ??= new LocalPrefs(); }
		#endregion

		#region constructors

		public LocalPrefs()
		{
			Init();
		}

		#endregion
		#region public methods

		public void Init()
		{
			if (IsUsingPlayerPrefs())
				return;
			// The service is built only once; its own subscription to SaveStorage changes handles
			// the later reloads.
			if (_storageService != null) return;
			_storageService = new LocalPrefsStorageService();
		}
		#endregion
		#region IPrefs

		public bool GetBool(string key)
		{
			if (IsUsingPlayerPrefs())
			{
				// PlayerPrefs stores booleans as the ints 1 and 0; a missing key reads false, as
				// in the storage service.
				if (!PlayerPrefs.HasKey(key))
					return false;
				return PlayerPrefs.GetInt(key) == 1;
			}
			return _storageService.GetBool(key);
		}

		public float GetFloat(string key)
		{
			if (IsUsingPlayerPrefs())
			{
				return PlayerPrefs.GetFloat(key);
			}
			return _storageService.GetFloat(key);
		}

		public int GetInt(string key)
		{
			if (IsUsingPlayerPrefs())
			{
				return PlayerPrefs.GetInt(key);
			}
			return _storageService.GetInt(key);
		}

		public string GetString(string key)
		{
			if (IsUsingPlayerPrefs())
			{
				// Unity returns an empty string for a missing key, whereas the storage service
				// returns null.
				return PlayerPrefs.GetString(key);
			}
			return _storageService.GetString(key);
		}

		public void SetBool(string key, bool value)
		{
			if (IsUsingPlayerPrefs())
			{
				PlayerPrefs.SetInt(key, value ? 1 : 0);
				return;
			}
			_storageService.SetBool(key, value);
		}

		public void SetFloat(string key, float value)
		{
			if (IsUsingPlayerPrefs())
			{
				PlayerPrefs.SetFloat(key, value);
				return;
			}
			_storageService.SetFloat(key, value);
		}

		public void SetInt(string key, int value)
		{
			if (IsUsingPlayerPrefs())
			{
				PlayerPrefs.SetInt(key, value);
				return;
			}
			_storageService.SetInt(key, value);
		}

		public void SetString(string key, string value)
		{
			if (IsUsingPlayerPrefs())
			{
				PlayerPrefs.SetString(key, value);
				return;
			}
			_storageService.SetString(key, value);
		}

		public bool HasKey(string key)
		{
			if (IsUsingPlayerPrefs())
			{
				return PlayerPrefs.HasKey(key);
			}
			return _storageService.HasKey(key);
		}
		#endregion
	}

	// A IPrefs backed by the game save storage itself: localprefs.data as a global file, encrypted, and read again each time the
	// storage changes. It's the shadow copy of the preferences in the user's save: when the save is online these preferences are
	// saved in the cloud -shareable between the PCs of a same user- otherwise they live in the local save, and in both cases they
	// travel with the save itself.
	internal class LocalPrefsStorageService : IPrefs, System.IDisposable
	{
		#region const

		private const string FileName = "localprefs.data";

		private const bool IsCrypted = true;

		#endregion

		#region private fields and properties

		private readonly System.IDisposable _storageChangedSubscription;

		/// <summary>
		/// What every getter reads. Pending values are also copied in here, so reads see them
		/// before any storage is ready.
		/// </summary>
		private readonly Dictionary<string, TypedDataSerializable> _data = new Dictionary<string, TypedDataSerializable>();

		/// <summary>
		/// Values set while no storage is ready; they survive the reload that Init does on each
		/// storage change.
		/// </summary>
		private readonly Dictionary<string, TypedDataSerializable> _pendingData = new Dictionary<string, TypedDataSerializable>();

		private static bool IsStorageReady => SaveStorage.IsReady;

		#endregion
		#region constructors

		public LocalPrefsStorageService()
		{
			// The authentication changes the storage afterwards: the preferences have to toggle onto the new save, local or online,
			// read back from it the same way as at the launch.
			_storageChangedSubscription = SaveStorage.OnChanged.Subscribe(_ => Init());
			Init();
		}

		#endregion

		#region public methods

		public void Init()
		{
			// Cleared first, so keys from the previous save don't carry over into the new one.
			_data.Clear();
			if (IsStorageReady)
			{
				DictionarySerializableData existingData = JsonFileHelper.Load<DictionarySerializableData>(
					SaveStorage.Current.ReadGlobalFile(FileName), IsCrypted, false, FileName);
				// The loaded data or its dictionary may be null, for example when the file does
				// not exist yet; the keys are then simply empty.
				if (existingData?.D != null)
				{
					foreach (var keyValuePair in existingData.D)
					{
						_data[keyValuePair.Key] = keyValuePair.Value;
					}
				}
			}
			// Keys set before the launch no-save is over (for example by an option listening while loading) aren't lost.
			foreach (var keyValuePair in _pendingData)
			{
				// Pending values override the loaded file, since they were set after it was last
				// written.
				_data[keyValuePair.Key] = keyValuePair.Value;
			}
			// Pending keys are dropped only once a ready storage has written them; until then they
			// must survive every reload.
			if (IsStorageReady && _pendingData.Count > 0)
			{
				_pendingData.Clear();
				WriteIntoFile();
			}
		}

		public void Dispose()
		{
			_storageChangedSubscription.Dispose();
		}

		#endregion
		#region IPrefs

		public void SetInt(string key, int value)
		{
			SetValue(key, new TypedDataSerializable()
			{
				V = value.ToString(CultureInfo.InvariantCulture),
				T = (byte)DataType.Int
			});
		}

		public void SetBool(string key, bool value)
		{
			SetValue(key, new TypedDataSerializable()
			{
				V = value.ToString(CultureInfo.InvariantCulture),
				T = (byte)DataType.Boolean
			});
		}

		public void SetString(string key, string value)
		{
			SetValue(key, new TypedDataSerializable()
			{
				V = value,
				T = (byte)DataType.String
			});
		}

		public void SetFloat(string key, float value)
		{
			// Invariant culture keeps the text locale-independent: 1.5f is stored as "1.5" on any
			// device and parses back the same.
			SetValue(key, new TypedDataSerializable()
			{
				V = value.ToString(CultureInfo.InvariantCulture),
				T = (byte)DataType.Float
			});
		}

		private void SetValue(string key, TypedDataSerializable value)
		{
			_data[key] = value;
			if (IsStorageReady)
			{
				// Written at each set: losing a preference on a crash isn't an option, and they are few enough for this to be cheap.
				WriteIntoFile();
				return;
			}
			// Not ready: kept in memory and queued, and Init writes it once a ready storage is
			// set.
			_pendingData[key] = value;
		}

		public int GetInt(string key)
		{
			// A missing key or an unparsable value reads 0.
			if (_data.TryGetValue(key, out TypedDataSerializable typedDataSerializable)
				&& int.TryParse(typedDataSerializable.V, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
				return value;
			return 0;
		}

		public string GetString(string key)
		{
			if (_data.TryGetValue(key, out TypedDataSerializable typedDataSerializable))
				return typedDataSerializable.V;
			return null;
		}

		public float GetFloat(string key)
		{
			if (_data.TryGetValue(key, out TypedDataSerializable typedDataSerializable)
				&& float.TryParse(typedDataSerializable.V, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
				return value;
			return 0;
		}

		public bool GetBool(string key)
		{
			if (_data.TryGetValue(key, out TypedDataSerializable typedDataSerializable)
				&& bool.TryParse(typedDataSerializable.V, out bool value))
				return value;
			return false;
		}

		private void WriteIntoFile()
		{
			byte[] bytes = JsonFileHelper.ToJsonFileBytes(new DictionarySerializableData()
			{
				D = _data
			}, FileName, IsCrypted);
			// The whole dictionary is rewritten on every set, not only the changed key.
			SaveStorage.Current.WriteGlobalFile(FileName, bytes);
		}

		public bool HasKey(string key)
		{
			// Pending keys count too, since they are also in _data.
			return _data.ContainsKey(key);
		}
		#endregion
	}
}
