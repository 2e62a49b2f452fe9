// Stand-in for DOTween's audio module (DOTweenModuleAudio): a fade of an AudioSource's volume, the
// tween's target being the source; it starts from the volume the source has when the tween starts.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTweenModuleAudio
	{
		public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
			=> new TweenerCore<float, float, FloatOptions>(target, () => target.volume, v => target.volume = v,
				endValue > 1f ? 1f : endValue < 0f ? 0f : endValue, duration, (a, b, t) => a + (b - a) * t, v => v);
	}
}
