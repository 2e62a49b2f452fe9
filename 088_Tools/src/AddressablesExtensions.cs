using UnityEngine.AddressableAssets;

namespace Tools
{
	/// <summary>
	/// Helpers on Addressables asset references.
	/// </summary>
	public static class AddressablesExtensions
	{
		#region public methods

		/// <summary>
		/// Two references point at the same asset when their asset GUIDs are equal; two null references are equal,
		/// a null one equals no other.
		/// </summary>
		public static bool AreEqualsRef(this AssetReference reference, AssetReference other)
		{
			if (reference == null || other == null)
				return reference == null && other == null;
			return reference.AssetGUID == other.AssetGUID;
		}

		#endregion
	}
}
