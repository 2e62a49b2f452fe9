// Stand-in for DOTween's DOVirtual.Float: a float tween with no target that hands each value it reaches
// to a callback.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
	public delegate void TweenCallback<in T>(T value);

	public static class DOVirtual
	{
		public static TweenerCore<float, float, FloatOptions> Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			var value = from;
			return DOTween.To(() => value, x =>
			{
				value = x;
				onVirtualUpdate(x);
			}, to, duration);
		}
	}
}
