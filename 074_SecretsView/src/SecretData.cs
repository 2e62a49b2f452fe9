using UnityEngine;

namespace Secrets
{
	/// <summary>
	/// A secret to find; the save keeps found secrets by their key.
	/// </summary>
	[CreateAssetMenu(menuName = "Scriptables/Secrets/Secret")]
	public class SecretData : ScriptableObject
	{
		[SerializeField]
		private string _key;

		public string Key => _key;
	}
}
