/*
 * Shows the saved count of discovered secrets as text, refreshed each time the object is enabled.
 */
using TextTools;
using UnityEngine;

namespace Secrets.View
{
	public class SecretDiscoveredCountView : BasicText
	{
		[SerializeField]
		private SecretsSavedDataHolder _secretSavedData;

		private void OnEnable()
		{
			SetText(_secretSavedData.Count.ToString());
		}
	}
}
