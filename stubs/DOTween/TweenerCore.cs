// Stand-in for DOTween's DG.Tweening.Core (getter/setter delegates and the typed tweener) and
// DG.Tweening.Plugins.Options (the options types that name a tweener's plugin): a TweenerCore reads its
// start value through its getter when first rendered (or takes the one given to From) and writes the value
// between start and end through its setter.
using System;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		private readonly DOGetter<T1> _getter;
		private readonly DOSetter<T1> _setter;
		private readonly Func<T2, T2, float, T1> _lerp;
		private readonly Func<T1, T2> _read;
		internal T2 StartValue;
		internal T2 EndValue;
		internal bool HasStartValue;

		internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
			Func<T2, T2, float, T1> lerp, Func<T1, T2> read)
		{
			Target = target;
			_getter = getter;
			_setter = setter;
			_lerp = lerp;
			_read = read;
			EndValue = endValue;
			Duration = duration;
			DOTween.Add(this);
		}

		internal override void Startup()
		{
			if (!HasStartValue)
				StartValue = _read(_getter());
			HasStartValue = true;
		}

		internal override void Apply(float progress) => _setter(_lerp(StartValue, EndValue, progress));
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }

	public struct VectorOptions { }
}
