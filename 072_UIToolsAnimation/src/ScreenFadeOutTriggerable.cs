/*
 * Trigger adapter that starts the shared ScreenFader's fade-out; it always reports an effect, and
 * Cancel does nothing.
 */
using Tools;
using UnityEngine;

namespace UITools.Animation
{
	internal  sealed class ScreenFadeOutTriggerable : MonoBehaviour, ITriggerable
	{
		public bool HasNoEffect()
		{
			return false;
		}

		public void Trigger(GameObject source)
		{
			ScreenFader.Instance.FadeOut();
		}

		public void Cancel()
		{
			
		}
	}
}
