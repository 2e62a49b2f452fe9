using System.Linq;
using DG.Tweening;
using Popups;
using Tests.Popups;
using UIFlow;
using UITools.Animation;
using UnityEngine;

namespace Tests.CYRENO.Systems
{
	/// <summary>An animator that counts the times it was asked to play.</summary>
	internal sealed class CountingAnimator : BasicAnimator
	{
		public int Count;

		public override float DefaultDuration => 0f;

		public override Sequence Animate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1)
		{
			Count++;
			return DOTween.Sequence();
		}
	}

	/// <summary>What the scenes of the system tests share: serialized fields set at once, screens, the popup shown.</summary>
	internal static class SystemScene
	{
		public static T Set<T>(T target, params (string Field, object Value)[] fields)
		{
			foreach (var (field, value) in fields)
				SerializedFields.Set(target, field, value);
			return target;
		}

		public static UIScreen NewScreen(UIScreenStack stack, UIScreenLayer layer = null)
			=> Set(ScriptableObject.CreateInstance<UIScreen>(), ("_layer", layer ?? ScriptableObject.CreateInstance<UIScreenLayer>()), ("_stack", stack));

		public static GameObject Popup(PopupPrefab prefab)
			=> PopupManager.Instance.GetComponentsInChildren<UIScreenDisplayer>(true).First(d => d.Screen == prefab.Screen).gameObject;
	}
}
