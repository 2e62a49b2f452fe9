/*
 * On trigger, covers the screen through ScreenFader, holds for the fade-out time plus _duration,
 * then uncovers it. While that runs, HasNoEffect is true and further triggers are ignored.
 */
using System.Collections;
using Tools;
using UnityEngine;

namespace UITools.Animation
{
	internal  sealed class ScreenFaderTriggerable : MonoBehaviour, ITriggerable
	{
		[SerializeField] private float _duration;
		private bool _isFading;
		
		public bool HasNoEffect()
		{
			return _isFading;
		}

		public void Trigger(GameObject source)
		{
			if (HasNoEffect())
				return;
			StartCoroutine(FadeRoutine());
		}

		private IEnumerator FadeRoutine()
		{
			_isFading = true;
			ScreenFader.Instance.FadeOut();
			yield return new WaitForSeconds(ScreenFader.Instance.FadeOutDuration + _duration);
			ScreenFader.Instance.FadeIn();
			_isFading = false;
		}

		public void Cancel()
		{
			// Stops the wait without calling FadeIn.
			StopAllCoroutines();
			_isFading = false;
		}
	}
}
