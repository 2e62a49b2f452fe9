using DG.Tweening;
using UnityEngine;

namespace UITools.Animation
{
	/// <summary>
	/// Base of the animators that play one animation on demand (show, shake). Animate builds and
	/// starts a sequence targeting this animator, so Kill stops every sequence it started.
	/// </summary>
	public abstract class BasicAnimator : MonoBehaviour
	{
		/// <summary>
		/// Length of the animation when no override duration is given.
		/// </summary>
		public abstract float DefaultDuration { get; }

		/// <summary>
		/// Starts the animation after delay; a negative overrideDuration keeps DefaultDuration.
		/// actionAfterAnimation runs once it has ended.
		/// </summary>
		public abstract Sequence Animate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1);

		/// <summary>
		/// Stops the running sequences of this animator where they are, without their end callbacks.
		/// </summary>
		public void Kill()
		{
			DOTween.Kill(this);
		}
	}
}
