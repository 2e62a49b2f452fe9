using UnityEngine;
using UnityEngine.EventSystems;

namespace Tools
{
	/// <summary>
	/// Helpers on engine objects: playing sounds on an AudioSource, listing a transform's children.
	/// </summary>
	public static class UnityExtensions
	{
		#region public methods

		/// <summary>
		/// Plays the game sound on the source (loading it first if needed). A null sound plays nothing.
		/// </summary>
		public static void PlayGameSound(this AudioSource audioSource, GameSound gameSound, bool stopCurrent = true)
		{
			if (gameSound == null)
				return;
			gameSound.PlayAudio(audioSource, stopCurrent);
		}

		/// <summary>
		/// Plays the clip as a one-shot scaled by volume, when the source and the clip exist and the source is
		/// active and enabled (Unity refuses to play on a disabled source). With stopCurrent, what the source
		/// plays is stopped first; otherwise the clip plays over it. The source's own clip and volume are left as they are.
		/// </summary>
		public static void PlayIfPossible(this AudioSource audioSource, AudioClip clip, float volume = 1f, bool stopCurrent = true)
		{
			if (audioSource == null || clip == null || !audioSource.isActiveAndEnabled)
				return;
			if (stopCurrent)
				audioSource.Stop();
			audioSource.PlayOneShot(clip, volume);
		}

		/// <summary>
		/// The direct children, in sibling order, copied so that reordering them does not disturb the result.
		/// </summary>
		public static Transform[] GetChildren(this Transform transform)
		{
			var children = new Transform[transform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = transform.GetChild(i);
			}
			return children;
		}

		/// <summary>
		/// The same colour with the given alpha.
		/// </summary>
		public static Color32 ChangeAlpha(this Color32 color, byte alpha)
			=> new Color32(color.r, color.g, color.b, alpha);

		/// <summary>
		/// Sends a submit event to the object's ISubmitHandler components, as the Submit input does to the
		/// selected object.
		/// </summary>
		public static void TriggerSubmit(this GameObject gameObject)
			=> ExecuteEvents.Execute(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);

		#endregion
	}
}
