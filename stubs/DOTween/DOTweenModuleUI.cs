// Stand-in for DOTween's UI module (DOTweenModuleUI): fades of a CanvasGroup's alpha and of a Graphic's color
// alpha (Image, Text, TMP_Text), and an Image's fill amount; the tween's target is the component and it
// starts from the value the component has when the tween starts.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
			=> new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, a => target.alpha = a, endValue, duration,
				(a, b, t) => a + (b - a) * t, v => v);

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
			=> new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c,
				new Color(0f, 0f, 0f, endValue), duration, (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t), v => v);

		public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
			=> new TweenerCore<float, float, FloatOptions>(target, () => target.fillAmount, f => target.fillAmount = f,
				endValue > 1f ? 1f : endValue < 0f ? 0f : endValue, duration, (a, b, t) => a + (b - a) * t, v => v);
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct ColorOptions { }
}
