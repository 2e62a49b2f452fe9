/*
 * Reports how long to wait before closing a group of reversible animators: the longest reverse
 * duration among them.
 */
using System.Collections.Generic;
using System.Linq;

namespace UITools.Animation
{
	public static class AnimatorExtensions
	{
		public static float GetCloseDelay(this IEnumerable<BasicReversedAnimator> animators)
		{
			// Max throws on an empty sequence, so null and empty both give 0.
			if (animators == null || animators.Count() == 0)
				return 0f;
			return animators.Max(a => a.ReverseDuration);
		}
		
	}
}
