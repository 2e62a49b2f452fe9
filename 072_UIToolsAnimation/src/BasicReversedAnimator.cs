using DG.Tweening;

namespace UITools.Animation
{
	/// <summary>
	/// Base of the animators that also play their animation backwards (hide after show).
	/// </summary>
	public abstract class BasicReversedAnimator : BasicAnimator
	{
		/// <summary>
		/// Length of the reverse animation when no override duration is given.
		/// </summary>
		public abstract float ReverseDuration { get; }

		/// <summary>
		/// Starts the reverse animation after delay; a negative overrideDuration keeps ReverseDuration.
		/// actionAfterAnimation runs once it has ended.
		/// </summary>
		public abstract Sequence ReverseAnimate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1);
	}
}
