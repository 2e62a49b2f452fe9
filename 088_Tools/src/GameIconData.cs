/*
 * Holds per-platform icon textures in an editor-created asset and returns each array unchanged
 * through a getter. The tooltips give the pixel sizes each array is meant to hold, in order.
 * Nothing here checks the count or the sizes of the assigned textures.
 */
using UnityEngine;

namespace Tools
{
	[CreateAssetMenu(menuName = "Scriptables/Game Icon Data")]
	public class GameIconData : ScriptableObject
	{
		#region private fields

		/// <summary>
		/// Each adaptive size is 2.25 times the legacy size at the same position, for example 432 =
		/// 192 × 2.25 and 81 = 36 × 2.25.
		/// </summary>
		[Header("Android")]
		[SerializeField]
		[Tooltip("432,324,216,162,108,81")]
		private Texture2D[] _adaptativeAndroidIcons;

		[SerializeField]
		[Tooltip("192,144,96,72,48,36")]
		private Texture2D[] _legacyAndroidIcons;

		[Header("iOS")]
		[SerializeField]
		[Tooltip("1024")]
		private Texture2D[] _iOSMarketingIcons;

		[SerializeField]
		[Tooltip("180,120,167,152,76")]
		private Texture2D[] _iOSApplicationIcons;

		[SerializeField]
		[Tooltip("60,40,40,20")]
		private Texture2D[] _iOSNotificationIcons;

		/// <summary>
		/// Sizes repeat in this list and in the notification and spotlight lists, so entries are
		/// matched by position in the array, not by size.
		/// </summary>
		[SerializeField]
		[Tooltip("87,58,29,58,29")]
		private Texture2D[] _iOSSettingsIcons;

		[SerializeField]
		[Tooltip("120,80,80,40")]
		private Texture2D[] _iOSSpotlightIcons;

		[Header("Standalone")]
		[SerializeField]
		[Tooltip("1024,512,256,128,64,48,32,16")]
		private Texture2D[] _standaloneIcons;

		#endregion

		#region internal methods

		public Texture2D[] GetLegacyAndroidIcons() => _legacyAndroidIcons;

		public Texture2D[] GetStandaloneIcons() => _standaloneIcons;

		public Texture2D[] GetAdaptativeAndroidIcons() => _adaptativeAndroidIcons;

		/// <summary>
		/// Round icons come from the legacy array, since no separate field holds them.
		/// </summary>
		public Texture2D[] GetRoundAndroidIcons() => _legacyAndroidIcons;

		public Texture2D[] GetiOSMarketingIcons() => _iOSMarketingIcons;

		public Texture2D[] GetiOSApplicationIcons() => _iOSApplicationIcons;

		public Texture2D[] GetiOSNotificationIcons() => _iOSNotificationIcons;

		public Texture2D[] GetiOSSettingsIcons() => _iOSSettingsIcons;

		public Texture2D[] GetiOSSpotlightIcons() => _iOSSpotlightIcons;

		#endregion
	}
}
