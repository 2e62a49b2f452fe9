// Stand-in for UnityEngine.AddressableAssets: loads look keys (addresses or asset GUIDs) up in an
// in-memory registry that the start and the tests fill with Register; a missing key fails the load
// with an InvalidKeyException.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
	public class InvalidKeyException : Exception
	{
		public InvalidKeyException(object key, Type type)
			: base($"InvalidKeyException: No Location found for Key={key}, Type={type}") { }
	}

	public static class Addressables
	{
		private static readonly Dictionary<string, Object> Registry = new Dictionary<string, Object>();

		/// <summary>Puts an asset at an address or asset GUID, as the project's Addressables groups would.</summary>
		public static void Register(string key, Object asset) => Registry[key] = asset;

		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			if (key != null && Registry.TryGetValue(key.ToString(), out var asset) && asset)
			{
				if (asset is TObject found)
					return new AsyncOperationHandle<TObject>(found, null);
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(TObject)) && go.GetComponent(typeof(TObject)) is TObject component)
					return new AsyncOperationHandle<TObject>(component, null);
			}
			return new AsyncOperationHandle<TObject>(default, new InvalidKeyException(key, typeof(TObject)));
		}

		public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => handle.Release();
	}

	[Serializable]
	public class AssetReference
	{
		[SerializeField] private string m_AssetGUID = string.Empty;

		public AssetReference() { }

		public AssetReference(string guid) => m_AssetGUID = guid ?? string.Empty;

		public string AssetGUID => m_AssetGUID;
		public virtual object RuntimeKey => m_AssetGUID;

		/// <summary>False for a reference left empty in the inspector.</summary>
		public virtual bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(m_AssetGUID);

		private object _operationResult;
		private Action _releaseOperation;

		/// <summary>The asset of the last load that succeeded and was not released, else null.</summary>
		public virtual Object Asset => _operationResult as Object;

		public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
		{
			var handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
			_operationResult = handle.Status == AsyncOperationStatus.Succeeded ? handle.Result : null;
			_releaseOperation = () =>
			{
				if (handle.IsValid())
					handle.Release();
			};
			return handle;
		}

		/// <summary>Releases the asset loaded through this reference; Asset is null again.</summary>
		public void ReleaseAsset()
		{
			_releaseOperation?.Invoke();
			_releaseOperation = null;
			_operationResult = null;
		}
	}

	[Serializable]
	public class AssetReferenceT<TObject> : AssetReference where TObject : Object
	{
		public AssetReferenceT(string guid) : base(guid) { }
	}
}
