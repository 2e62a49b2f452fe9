/*
 * Trigger adapter that starts the shared ScreenFader's fade-in; it always reports an effect, and
 * Cancel does nothing.
 */
using Tools;
using UnityEngine;

namespace UITools.Animation
{
	internal  sealed class ScreenFadeInTriggerable : MonoBehaviour, ITriggerable
	{
		public bool HasNoEffect()
		{
			return false;
		}

		public void Trigger(GameObject source)
		{
			ScreenFader.Instance.FadeIn();
		}

		public void Cancel()
		{
			
		}
	}
}
